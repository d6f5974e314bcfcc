/*
 * Scrolls the material's main texture by offestValue on every physics step, so the scroll speed
 * depends on the fixed timestep.
 */
using UnityEngine;

public class WaterSimpleScript : MonoBehaviour
{
    private Renderer rend;
    public Vector2 offestValue;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void FixedUpdate()
    {
        rend.material.mainTextureOffset = rend.material.mainTextureOffset + offestValue;
    }
}
