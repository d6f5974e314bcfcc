using UnityEngine;

/// <summary>
/// On the bus: the navigation path from the bus to target, kept up to date every physics step. It is
/// never null; BusController turns the arrow toward its second point.
/// </summary>
public class CarPath : MonoBehaviour
{
	public Vector3 target;

	public Vector3[] linePositions = new Vector3[0];

	private NavMeshPath path = new NavMeshPath();

	private void FixedUpdate()
	{
		if (NavMesh.CalculatePath(base.transform.position, this.target, NavMesh.AllAreas, this.path))
		{
			this.linePositions = this.path.corners;
		}
	}
}
