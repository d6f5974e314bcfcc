using UnityEngine;

/// <summary>
/// On a stop's "busPcgr" child, whose children are the waiting passengers. Once the door opens they
/// walk to _target, the bus's entry door, and board; when none is left the next stop becomes current.
/// </summary>
public class SpawnerUnderBusStop : MonoBehaviour
{
	public Transform _target;

	private float speedWalk = 2f;

	private bool boarding = false;

	private Vector3[] waitingPlaces;

	private void Start()
	{
		this.waitingPlaces = new Vector3[base.transform.childCount];
		for (int i = 0; i < this.waitingPlaces.Length; i++)
		{
			this.waitingPlaces[i] = base.transform.GetChild(i).localPosition;
		}
	}

	public void SetTargetToPassengers()
	{
		this.boarding = true;
	}

	private void FixedUpdate()
	{
		if (!this.boarding)
		{
			return;
		}
		bool waiting = false;
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform passenger = base.transform.GetChild(i);
			if (!passenger.gameObject.activeSelf)
			{
				continue;
			}
			waiting = true;
			passenger.position = Vector3.MoveTowards(passenger.position, this._target.position, this.speedWalk * Time.deltaTime);
			// A boarded passenger is hidden back at its waiting place for the next lap.
			if ((passenger.position - this._target.position).sqrMagnitude <= 1f)
			{
				passenger.gameObject.SetActive(false);
				passenger.localPosition = this.waitingPlaces[i];
				BusController.Instance.PlusSumTranspoted();
			}
		}
		if (!waiting)
		{
			this.boarding = false;
			BusController.Instance.CheckNextBusStop();
			BusController.Instance.ActiveCurBusStop();
		}
	}
}
