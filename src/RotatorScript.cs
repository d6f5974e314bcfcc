/*
 * Spins the object each frame by Speed degrees per second around the world-space axis
 * RotateVector. The pivot is its own position, or its renderer's bounds center when
 * BoundsCenterMode is set.
 */
using UnityEngine;

public class RotatorScript : MonoBehaviour
{
    private Renderer rend;
    public float Speed = 1.0f;
    public Vector3 RotateVector = Vector3.up;
    public bool BoundsCenterMode = false;
    private Transform _tform;

    void Start()
    {
        rend = GetComponent<Renderer>();
        _tform = transform;
    }

    void Update()
    {

        if (BoundsCenterMode)
        {
            _tform.RotateAround(rend.bounds.center, RotateVector, Speed * Time.deltaTime);
        }
        else
        {
            _tform.RotateAround(_tform.position, RotateVector, Speed * Time.deltaTime);
        }
    }
}
