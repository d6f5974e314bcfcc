using UnityEngine;

/// <summary>
/// On the exit-passenger prefab that BusAI places at the exit door; its children are the passengers
/// getting off, each with BusExitPassengerAI.
/// </summary>
public class SpawnerExitPassengers : MonoBehaviour
{
	public Transform _target;

	public Transform _target2;

	/// <summary>
	/// Each passenger walks to _target, the stop, and then to _target2, the stop's near point.
	/// </summary>
	public void SetTargetToPassengers()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			BusExitPassengerAI passenger = base.transform.GetChild(i).GetComponent<BusExitPassengerAI>();
			passenger.cur_target = this._target;
			passenger.endTarget = this._target2;
		}
	}

	public void EnablePassengers()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform passenger = base.transform.GetChild(i);
			passenger.gameObject.SetActive(true);
			passenger.GetComponent<BusExitPassengerAI>().goToDoor = true;
		}
	}
}
