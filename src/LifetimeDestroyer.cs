/*
 * Destroys its GameObject once summed Time.deltaTime exceeds LifeTime, so the countdown stalls
 * while Time.timeScale is 0.
 */
using UnityEngine;

public class LifetimeDestroyer : MonoBehaviour
{

    public float LifeTime = 0.0f;


    float timer;

    void Update()
    {
        if (timer > LifeTime)
        {
            Destroy(gameObject);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
