/*
 * Runs the bus side of each stop: detecting a stop on the door side, timing the wait before the
 * open-door button appears, opening and closing the door, and reseating figures. While the bus
 * stays in a bus-stop trigger, a backward raycast from the entry door checks for the stop, and
 * standing still fills a progress circle before BusController shows the button. The click sets
 * BusController.goOpenDoor, which FixedUpdate consumes to lock driving, play the door animation,
 * send waiting passengers to the entry and, after the first stop, spawn exiting passengers.
 * BusController.timerStopping then counts to 7 seconds, after which the door closes and driving
 * resumes.
 */
using System;
using UnityEngine;

public class BusAI : MonoBehaviour
{
	private RCC_CarControllerV3 carContr;

	private bool flag = false;

	private bool vnutri = false;

	private float timeStay;

	private GameObject curBusStop;

	public Transform vhod;

	public Transform vihod;

	private Animation anim;

	public GameObject pidoriVnutri;

	public GameObject spriteCircle;

	public UISprite spriteFillAmontCircle;

	public GameObject pedikiExitPrefab;

	private RaycastHit[] hits;

	private int stopSideHits;

	private bool toiStoronoi = false;

	[HideInInspector]
	public GameObject[] sittingPers;

	private Collider curColl;

	private bool inTrigger = false;

	public string nameAnim;

	public Transform[] ptb;

	private int flagLowSetting;

	private void Start()
	{
		// A value of 1 keeps the seated-figure group hidden when the door closes.
		this.flagLowSetting = PlayerPrefs.GetInt("LowerDetail");
		this.carContr = base.GetComponent<RCC_CarControllerV3>();
		this.anim = base.GetComponent<Animation>();
	}

	private void FixedUpdate()
	{
		// The flag comes from BusController.OpenBusDoor_Click and is cleared here at once, so the
		// opening steps run once per click; curBusStop was stored by the fill-circle branch below
		// before the button could appear.
		if (BusController.Instance.goOpenDoor)
		{
			BusController.Instance.goOpenDoor = false;
			this.inTrigger = false;
			// Driving stays locked until the 7-second stop timer further down runs out.
			this.carContr.canControl = false;
			this.curBusStop.GetComponent<BusStopPasControl>().DisableTagCollider();
			this.curBusStop.transform.FindChild("busPcgr").gameObject.GetComponent<SpawnerUnderBusStop>()._target = this.vhod;
			this.curBusStop.transform.FindChild("busPcgr").gameObject.GetComponent<SpawnerUnderBusStop>().SetTargetToPassengers();
			this.anim.wrapMode = WrapMode.Once;
			this.anim[this.nameAnim].time = 0f;
			this.anim[this.nameAnim].speed = 1f;
			this.anim.Play(this.nameAnim);
			// firstGivenMoney stays true until BusController.CheckNextBusStop first runs, so no
			// exiting passengers appear at the starting stop.
			if (!BusController.Instance.firstGivenMoney)
			{
				GameObject exitSpawner = UnityEngine.Object.Instantiate(this.pedikiExitPrefab, this.vihod.position, this.vihod.rotation);
				exitSpawner.GetComponent<SpawnerExitPassengers>()._target = this.curBusStop.transform;
				exitSpawner.GetComponent<SpawnerExitPassengers>()._target2 = this.curBusStop.GetComponent<BusStopPasControl>().nearWP;
				exitSpawner.GetComponent<SpawnerExitPassengers>().SetTargetToPassengers();
				exitSpawner.GetComponent<SpawnerExitPassengers>().EnablePassengers();
				UnityEngine.Object.Destroy(exitSpawner, 15f);
			}
		}
		if (this.inTrigger)
		{
			// Casts 15 units backward along the entry door's forward axis; any hit on a collider
			// tagged checkBS counts the stop as being on the door side.
			this.hits = Physics.RaycastAll(this.vhod.position, -this.vhod.forward, 15f);
			this.stopSideHits = 0;
			for (int i = 0; i < this.hits.Length; i++)
			{
				if (this.hits[i].collider.CompareTag("checkBS"))
				{
					this.stopSideHits++;
				}
			}
			if (this.stopSideHits > 0)
			{
				this.toiStoronoi = true;
			}
			else
			{
				this.toiStoronoi = false;
			}
			// Needs speed under 1, the button not yet shown and the stop on the door side. Fill
			// grows 0.34 per second, so about 2.9 seconds (1 / 0.34) of standing still shows the
			// button; breaking any condition resets the fill to 0.
			if (this.carContr.speed < 1f && !BusController.Instance.butOpenDoor.activeSelf && this.toiStoronoi)
			{
				this.spriteCircle.SetActive(true);
				if (this.spriteFillAmontCircle.fillAmount < 1f)
				{
					this.spriteFillAmontCircle.fillAmount += 0.34f * Time.deltaTime;
				}
				else
				{
					this.spriteCircle.SetActive(false);
					this.spriteFillAmontCircle.fillAmount = 0f;
					BusController.Instance.ShowButtonOpenDoor();
				}
				this.curBusStop = this.curColl.gameObject;
			}
			else
			{
				this.spriteCircle.SetActive(false);
				this.spriteFillAmontCircle.fillAmount = 0f;
			}
		}
		// OpenBusDoor_Click clears endTimer and zeroes timerStopping, starting this countdown.
		if (!BusController.Instance.endTimer)
		{
			if (BusController.Instance.timerStopping >= 7f)
			{
				BusController.Instance.endTimer = true;
				// Starting at the clip's end with speed -1 plays the door animation backwards,
				// closing the door.
				this.anim[this.nameAnim].time = this.anim[this.nameAnim].length;
				this.anim[this.nameAnim].speed = -1f;
				this.anim.Play(this.nameAnim);
				if (UserSettings.SoundEnabled)
				{
					BusController.Instance.openDoorSource.pitch = UnityEngine.Random.Range(1f, 1.2f);
					if (!BusController.Instance.openDoorSource.isPlaying)
					{
						BusController.Instance.openDoorSource.Play();
					}
				}
				this.carContr.canControl = true;
				BusController.Instance.mainSittingsPers.transform.parent = base.transform;
				if (this.flagLowSetting != 1)
				{
					BusController.Instance.mainSittingsPers.SetActive(true);
				}
				this.ShuffleSeats();
			}
			else
			{
				BusController.Instance.timerStopping += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Swaps each seat point i with a random index below i (Next(0) gives 0), hides every seated
	/// figure, then moves figure k onto seat k and shows it; sittingPers needs at least as many
	/// entries as ptb.
	/// </summary>
	private void ShuffleSeats()
	{
		System.Random random = new System.Random();
		for (int i = this.ptb.Length - 1; i >= 0; i--)
		{
			int swapIndex = random.Next(i);
			Transform temp = this.ptb[i];
			this.ptb[i] = this.ptb[swapIndex];
			this.ptb[swapIndex] = temp;
		}
		for (int j = 0; j < this.sittingPers.Length; j++)
		{
			this.sittingPers[j].SetActive(false);
		}
		for (int k = 0; k < this.ptb.Length; k++)
		{
			this.sittingPers[k].transform.position = this.ptb[k].position;
			this.sittingPers[k].transform.rotation = this.ptb[k].rotation;
			this.sittingPers[k].SetActive(true);
		}
	}

	/// <summary>
	/// Runs every physics step inside the trigger, keeping curColl and inTrigger current for
	/// FixedUpdate.
	/// </summary>
	private void OnTriggerStay(Collider col)
	{
		if (col.CompareTag("busStop"))
		{
			this.curColl = col;
			this.inTrigger = true;
		}
	}

	/// <summary>
	/// Leaving the stop cancels any partial fill and hides the open-door button.
	/// </summary>
	private void OnTriggerExit(Collider col)
	{
		if (col.CompareTag("busStop"))
		{
			this.inTrigger = false;
			this.curColl = null;
			BusController.Instance.HideButtonOpenDoor();
			this.spriteCircle.SetActive(false);
			this.spriteFillAmontCircle.fillAmount = 0f;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("RedBrake"))
		{
			// Entering the trigger while facing 90 degrees or more away from its forward counts as
			// a red-light run, fine type 3.
			float angle = Vector3.Angle(base.transform.forward, other.transform.forward);
			if (angle >= 90f)
			{
				BusController.Instance.showShtraf(3);
			}
		}
	}
}
