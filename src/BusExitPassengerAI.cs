/*
 * Moves a passenger who has left the bus: once goToDoor is set, it walks to cur_target, then to
 * endTarget, and switches to a random idle animation on arrival. Touching a Bus-tagged trigger, or
 * health dropping to zero, runs the death routine, which stops the walking logic for good.
 */
using System;
using UnityEngine;

public class BusExitPassengerAI : MonoBehaviour
{
	private Animator _anim;

	private Transform _tform;

	public float speedWalk = 1f;

	public Transform cur_target;

	public Transform endTarget;

	private bool IdleWalk = true;

	private int bot_health = 3;

	private bool flagg = true;

	private bool myDeath;

	private float time_hit;

	private Vector3 startPosition;

	private Quaternion startRotation;

	private float timeDeath;

	private bool goWalk = true;

	public bool goToDoor;

	private Rigidbody rbody;

	private CapsuleCollider coll;

	private int typeWalking;

	private int typeIdle;

	private void Start()
	{
		this._anim = base.GetComponent<Animator>();
		this._anim.SetInteger("typeIdle", 0);
		// Integer Random.Range excludes its upper bound, so the idle variant is 1 to 3 and the
		// walk variant is 2 to 4; 0 in the animator means neither.
		this.typeIdle = UnityEngine.Random.Range(1, 4);
		this.typeWalking = UnityEngine.Random.Range(2, 5);
		this._tform = base.transform;
		this.rbody = base.GetComponent<Rigidbody>();
		this.coll = base.GetComponent<CapsuleCollider>();
		this.startPosition = base.transform.position;
		this.startRotation = base.transform.rotation;
	}

	private void FixedUpdate()
	{
		// The hit flag in the animator clears once time_hit counts down to zero.
		this.time_hit -= Time.deltaTime;
		if (this.time_hit <= 0f)
		{
			this.time_hit = 0f;
			this._anim.SetBool("GetHit", false);
		}
		if (!this.myDeath)
		{
			this.timeDeath = 0f;
			if (this.goToDoor)
			{
				this.Walk();
				if (this.goWalk)
				{
					// A squared distance of 1 or less means within one unit of the target.
					if ((this._tform.position - this.cur_target.position).sqrMagnitude <= 1f)
					{
						this.cur_target = this.endTarget;
						this.goWalk = false;
					}
				}
				else if ((this._tform.position - this.cur_target.position).sqrMagnitude <= 1f)
				{
					this.Idle();
				}
			}
		}
		if (this.bot_health <= 0 && !this.myDeath)
		{
			this.Umiraem();
		}
	}

	private void Idle()
	{
		this._anim.SetInteger("typeIdle", this.typeIdle);
	}

	private void Walk()
	{
		this._anim.SetInteger("typeIdle", 0);
		this._anim.SetInteger("typeWalk", this.typeWalking);
		Quaternion lookRotation = Quaternion.Slerp(this._tform.rotation, Quaternion.LookRotation(this.cur_target.position - this._tform.position), 10f * Time.deltaTime);
		this._tform.rotation = new Quaternion(0f, lookRotation.y, lookRotation.z, lookRotation.w);
		// Moves at most speedWalk units per second and never overshoots the target.
		this._tform.position = Vector3.MoveTowards(this._tform.position, this.cur_target.position, this.speedWalk * Time.deltaTime);
		base.gameObject.GetComponent<Rigidbody>().AddForce(this._tform.forward * 0.1f, ForceMode.Force);
	}

	private void OnTriggerEnter(Collider col)
	{
		if (!this.myDeath && col.CompareTag("Bus"))
		{
			this.Umiraem();
		}
	}

	private void Umiraem()
	{
		// myDeath halts movement in FixedUpdate and blocks a second death; making the body
		// kinematic and disabling its collider stops further physics contact.
		this.myDeath = true;
		this.rbody.isKinematic = true;
		this.coll.enabled = false;
		SoundPlayer.PlaySound("hit");
		this._anim.applyRootMotion = true;
		this._anim.SetInteger("typeWalk", 0);
		this._anim.SetInteger("typeIdle", 0);
		this._anim.SetBool("Death", true);
	}
}
