using UnityEngine;

/// <summary>
/// On each bus stop's root, beside its "busStop" trigger. Its waiting passengers are the children of
/// its child "busPcgr".
/// </summary>
public class BusStopPasControl : MonoBehaviour
{
	public Transform nearWP;

	/// <summary>
	/// Turns the trigger off once the door has opened here, so the stop can't be served twice in a row.
	/// </summary>
	public void DisableTagCollider()
	{
		base.GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// Makes this the stop to serve: the trigger goes back on and the waiting passengers show.
	/// </summary>
	public void ActivePassengers()
	{
		base.GetComponent<Collider>().enabled = true;
		Transform passengers = base.transform.FindChild("busPcgr");
		for (int i = 0; i < passengers.childCount; i++)
		{
			passengers.GetChild(i).gameObject.SetActive(true);
		}
	}
}
