/*
 * Plays a single nod of the camera about its local x axis after Rotate is called. The camera tilts
 * in the negative direction past Angle degrees, swings forward past Angle, then eases back to
 * level and stops. Update steps through modes 1, 2 and 3, and mode 4 clears enable. Unity reports
 * eulerAngles.x in the range 0 to 360, so a small negative tilt reads close to 360.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour
{

    public float Speed = 0.5f;
    public float Angle = 2f;
    public float Treshold = 1f;

    private bool enable = false;
    private int mode = 0;

    void Start()
    {

    }

    void Update()
    {
        if (!enable) { return; }

        Vector3 axis = Vector3.right;

        switch (mode)
        {
            case 1:
                transform.Rotate(axis, -Speed * Time.deltaTime);
                // With Angle = 2, this phase ends once x drops below 358, meaning the camera has
                // tilted more than 2 degrees in the negative direction.
                if (transform.rotation.eulerAngles.x < 360f - Angle)
                {
                    mode = 2;
                }
                break;
            case 2:
                transform.Rotate(axis, Speed * Time.deltaTime);
                // The < 180 check rejects readings near 360 left over from phase 1, so only a
                // positive tilt larger than Angle moves on to mode 3.
                if (transform.rotation.eulerAngles.x < 180f)
                if (transform.rotation.eulerAngles.x > Angle)
                {
                    mode = 3;
                }
                break;
            case 3:
                // Rotating back through zero wraps x to just under 360, which fails this range
                // test and ends the motion.
                if (transform.rotation.eulerAngles.x > 0f && transform.rotation.eulerAngles.x < 180f)
                {
                    transform.Rotate(axis, -Speed * Time.deltaTime);
                }
                else
                {
                    mode = 4;
                }
                break;
            case 4:
                enable = false;
                break;

        }

    }

    public void Rotate()
    {
        enable = true;
        mode = 1;
        Handheld.Vibrate();
    }
}
