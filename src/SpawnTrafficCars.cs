using UnityEngine;

/// <summary>
/// Keeps a pooled traffic car at each spawn point near the player's bus, driving the waypoint loop,
/// and sends cars that get too far from the bus back to the pool. Instance is set in Awake, for
/// PoolManager.
/// </summary>
public class SpawnTrafficCars : MonoBehaviour
{
    public static SpawnTrafficCars Instance;
    public GameObject[] carPrefabs;
    public Transform[] spawnPoints;
    public Transform[] waypoints;
    public float distance = 120f;
    private PoolObject[] cars;
    private Transform player;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        cars = new PoolObject[spawnPoints.Length];
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Runs after every Start, so the pool is seeded by then.
    void FixedUpdate()
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (cars[i] == null)
            {
                if (Vector3.Distance(spawnPoints[i].position, player.position) < distance)
                {
                    cars[i] = PoolManager.Instance.GetObject(spawnPoints[i]);
                    RCC_AICarController ai = cars[i].GetComponent<RCC_AICarController>();
                    ai.waypoints = waypoints;
                    ai.setResetAndReverseTime();
                    cars[i].gameObject.SetActive(true);
                }
            }
            else if (Vector3.Distance(cars[i].transform.position, player.position) > distance)
            {
                cars[i].ReturnToPool();
                cars[i] = null;
            }
        }
    }
}
