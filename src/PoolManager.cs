/*
 * Keeps a pool of traffic cars built from SpawnTrafficCars.Instance.carPrefabs. Start creates one
 * inactive instance of each prefab under this object. GetObject returns the first inactive car,
 * reparented and moved to the given transform. When no car is inactive, it instantiates a random
 * prefab at that transform. The returned car is inactive either way, so callers activate it, and
 * PoolObject.ReturnToPool deactivates it again.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("TrafficPool/PoolManager")]

public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;
    List<PoolObject> objects;
    Transform objectParent;
    private int numCar;
    private int countCars;

    private void Awake()
    {
        // Set in Awake so other scripts can reach the pool from their Start. A later instance
        // overwrites it.
        Instance = this;
    }

    void Start()
    {
        objectParent = transform;
        Initialize();
    }

    public void Initialize()
    {
        // Needs SpawnTrafficCars.Instance to be assigned before this Start runs.
        countCars = SpawnTrafficCars.Instance.carPrefabs.Length;
        objects = new List<PoolObject>();

        for (int i = 0; i < countCars; i++)
        {
            AddObject(i, objectParent);
            
        }
    }

    public PoolObject GetObject(Transform parentTransform)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            if (!objects[i].gameObject.activeSelf)
            {
                objects[i].transform.SetParent(parentTransform);
                objects[i].transform.position = parentTransform.position;
                objects[i].transform.rotation = parentTransform.rotation;
                return objects[i];
            }
        }
        // Random.Range with int bounds excludes the upper bound, so any prefab index from 0 to
        // countCars - 1 can be chosen.
        numCar = Random.Range(0, countCars);
        AddObject(numCar, parentTransform);

        // AddObject appends, so the new car is the last element.
        return objects[objects.Count - 1];


    }


    void AddObject(int numberOfCar, Transform parentTransform)
    {
        GameObject car = Instantiate(SpawnTrafficCars.Instance.carPrefabs[numberOfCar], parentTransform.position, parentTransform.rotation, parentTransform);
        car.name = SpawnTrafficCars.Instance.carPrefabs[numberOfCar].name;
        // Each prefab needs a PoolObject component, since GetComponent returns null without one.
        objects.Add(car.GetComponent<PoolObject>());
        car.SetActive(false);
    }

}
