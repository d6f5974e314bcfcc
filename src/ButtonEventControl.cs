/*
 * Swaps the object's scale to pressedScale in OnPress and back to the scale captured in Awake in
 * OnRelease.
 */
using UnityEngine;

public class ButtonEventControl : MonoBehaviour
{
    public Vector3 pressedScale;

    private Vector3 startScale;

    private void Awake()
    {
        startScale = transform.localScale;
    }
    
    public void OnPress()
    {
        transform.localScale = pressedScale;
    }

    public void OnRelease()
    {
        transform.localScale = startScale;
    }
}
