/*
 * Sends a pooled car back under the scene object named TrafficPool and deactivates it so
 * PoolManager.GetObject can hand it out again. That object must exist when Awake runs.
 */
using UnityEngine;

[AddComponentMenu("TrafficPool/PoolObject")]

public class PoolObject : MonoBehaviour
{
    Transform currentTransform;
    Transform objectParent;

    void Awake()
    {
        currentTransform = transform;
        objectParent = GameObject.Find("TrafficPool").transform;
    }

    public void ReturnToPool()
    {
        currentTransform.SetParent(objectParent);
        gameObject.SetActive(false);
    }
}
