/*
 * Eases this object's x and y toward the target's position in FixedUpdate using Mathf.SmoothDamp.
 * Each axis keeps its own velocity and smoothing time, and z stays fixed.
 */
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour
{

    public Transform target;
    public float damperX;
    public float damperY;

    private float curVelX = 0.0F;
    private float curVelY = 0.0F;

    void Start()
    {

    }


    void FixedUpdate()
    {
        transform.position = new Vector3(
            Mathf.SmoothDamp(transform.position.x, target.position.x, ref curVelX, damperX),
            Mathf.SmoothDamp(transform.position.y, target.position.y, ref curVelY, damperY),
            transform.position.z
            );
    }
}
