using UnityEngine;

/// <summary>
/// The route map: its target marker, BusController.mapTargetPoint, stands over the current stop.
/// </summary>
public class MapController : MonoBehaviour
{
	public Transform busStopTform;

	public void ChangeTargetPoint()
	{
		Transform marker = BusController.Instance.mapTargetPoint;
		marker.position = new Vector3(this.busStopTform.position.x, marker.position.y, this.busStopTform.position.z);
	}
}
