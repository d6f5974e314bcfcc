/*
 * Drives an AI car by computing steer, gas and brake each physics step and writing them to the
 * RCC_CarControllerV3 on the same object. A child NavMeshAgent aims at either the current waypoint
 * or the object tagged Player, and its desired velocity in the car's local frame gives the base
 * steer. FixedUpdate runs Navigation, which reads the rayInput left by the previous step, then
 * FixedRaycasts, which refreshes rayInput from seven obstacle rays, then ApplyTorques and
 * Resetting. Brake-zone triggers cap speed or, with a target speed of 0, hold the car for a fixed
 * time, and a stuck timer puts the car into reverse.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("BoneCracker Games/Realistic Car Controller/AI/AI Controller")]
public class RCC_AICarController : MonoBehaviour {

	/// <summary>
	/// FollowWaypoints advances currentWaypoint by distance, while ChasePlayer keeps targeting
	/// targetChase and never advances it.
	/// </summary>
	public enum AIType {
		FollowWaypoints,
		ChasePlayer
	}

	//	INTERNAL VARIABLES
	private RCC_CarControllerV3 carController;
	private Rigidbody rigid;
	private Transform _tform;

	/// <summary>
	/// -1 sets every bit, so by default every layer can block the obstacle rays.
	/// </summary>
	public LayerMask obstacleLayers = -1;
	public Transform[] waypoints;
	public int currentWaypoint = 0;
	public Transform targetChase;
	private RCC_CarControllerV3 playerController;

	public AIType _AIType = AIType.FollowWaypoints;

	private float rayInput;
	private bool raycasting = false;
	/// <summary>
	/// Hit distances are divided by these lengths, so a hit at 5 on a 20-long ray gives a Lerp t of
	/// 0.25.
	/// </summary>
	public int wideRayLength = 20;
	public int tightRayLength = 20;
	public int sideRayLength = 3;

	private float resetTime;
	private float reverseTime;
	private float steerInput;
	private float gasInput;
	private float brakeInput;
	public float maximumSpeed = 100f;
	public bool limitSpeed= false;
	public bool smoothedSteer = true;
	/// <summary>
	/// Copied from the zone's RCC_AIBrakeZone.targetSpeed; 0 marks a traffic light.
	/// </summary>
	private float maximumSpeedInBrakeZone;
	private bool inBrakeZone = false;
	public int nextWaypointPassRadius = 40;

	public int lap = 0;
	public int totalWaypointPassed = 0;

	/// <summary>
	/// Rewritten every step by FixedRaycasts; while true, forward steering uses only the rays.
	/// </summary>
	public bool ignoreWaypointNow = false;

	private NavMeshAgent navigator;
	private GameObject navigatorObject;
	private Vector3 tempNavigatorVector = Vector3.zero;

	public MeshRenderer rendBody;
	public int numMainMat;

	private Vector3 pivotPos = Vector3.zero;
	private Vector3 forward = Vector3.zero;
	private Vector3 forwardVector = Vector3.forward;

	private RaycastHit hit;
	private bool playerHit = false;
	/// <summary>
	/// Lowered to 0.1 once any ray hits a collider tagged Bus; playerHit is never cleared here, so
	/// the lower threshold persists.
	/// </summary>
	private float ignoreWaypointDistantion = .7f;

	private bool tightTurn;
	private bool wideTurn;
	private bool sideTurn;
	private bool tightTurn1;
	private bool wideTurn1;
	private bool sideTurn1;

	private bool frontTurn;

	private float newinputSteer1;
	private float newinputSteer2;
	private float newinputSteer3;
	private float newinputSteer4;
	private float newinputSteer5;
	private float newinputSteer6;
	private float newinputSteer7;

	private bool trafficLight = false;

	private float rayCastTimer = 0f;

	/// <summary>
	/// While false, Update and FixedUpdate do nothing, so the controller keeps the last inputs
	/// written to it.
	/// </summary>
	public bool flagVisible = true;

	private Vector3 navigatorLocalPosition = Vector3.zero;

	void Awake() {

		_tform = transform;
		carController = GetComponent<RCC_CarControllerV3>();
		rigid = GetComponent<Rigidbody>();

		// The agent is a child so Update can pin it to the car; the code reads its path and
		// desiredVelocity.
		navigatorObject = new GameObject ("Navigator");
		navigatorObject.transform.parent = transform;
		navigatorObject.transform.localPosition = Vector3.zero;
		navigatorObject.AddComponent<NavMeshAgent>();
		navigator = navigatorObject.GetComponent<NavMeshAgent>();
		navigator.radius = 1f;
		navigator.speed = 1f;
		navigator.angularSpeed = 1000f;
		navigator.height = 1f;	
		// Unity treats lower priority values as more important, so 99 makes this agent give way to
		// most others.
		navigator.avoidancePriority = 99;

	}

	void Start () {
		// Needs an object tagged Player; FindGameObjectWithTag returns null otherwise and reading
		// .transform throws.
		targetChase = GameObject.FindGameObjectWithTag("Player").transform;
		playerController = targetChase.GetComponent<RCC_CarControllerV3>();

	}
	
	void Update () {

		// Keeps the agent centred on x and at the front axle's local height and depth, so path
		// steering is measured from the car's nose.
		if (flagVisible) {
			navigatorLocalPosition.x = 0f;
			navigatorLocalPosition.y = carController.FrontLeftWheelCollider.transform.localPosition.y;
			navigatorLocalPosition.z = carController.FrontLeftWheelCollider.transform.localPosition.z; 
			navigator.transform.localPosition = navigatorLocalPosition;
		}
	
	}

	void OnBecameVisible(){
		flagVisible = true;
	}

	void OnBecameInvisible(){
		flagVisible = false;
	}

	void FixedUpdate () {

		if (flagVisible) {

			if (!carController.canControl) {
				return;
			}

			rayCastTimer += Time.deltaTime;
			
			// Order matters: Navigation uses the rayInput from the previous step, and Resetting
			// may overwrite rayInput for the next one.
			Navigation ();
			FixedRaycasts ();
			
			rayCastTimer = 0;
			
			ApplyTorques ();
			Resetting ();

		}

	}

	private void Navigation () {

		// An empty array disables the component, in ChasePlayer mode too, since the waypoint is
		// indexed below either way.
		if (waypoints.Length < 1) {
			Debug.LogWarning("Waypoints Container Doesn't Have Any Waypoints!");
			this.enabled = false;
			return;
		} 

		tempNavigatorVector.x = waypoints [currentWaypoint].position.x;
		// The car's own height replaces the waypoint's, so on level ground height differences
		// don't count toward the pass distance.
		tempNavigatorVector.y = _tform.position.y;
		tempNavigatorVector.z = waypoints [currentWaypoint].position.z;

		Vector3 waypointTarget = _tform.InverseTransformPoint( tempNavigatorVector );

		// Local x of 0.4 gives 0.6 steer; anything past about 0.67 saturates at ±1.
		float m_waypointinputSteer = Mathf.Clamp( _tform.InverseTransformDirection(navigator.desiredVelocity).x * 1.5f , -1.0f, 1.0f); 

		if (_AIType == AIType.FollowWaypoints) {
			
			// Waypoint mode sets the destination only when it differs, whereas chase mode reissues
			// it every step because the target moves.
			if(navigator.isOnNavMesh){
				if(navigator.destination != waypoints[currentWaypoint].position)
					navigator.SetDestination(waypoints[currentWaypoint].position);
			}
			
		} else if (_AIType == AIType.ChasePlayer) {
			
			if(navigator.isOnNavMesh)
				navigator.SetDestination(targetChase.position);
			
		}
		
		

		// In reverse both terms are negated and ignoreWaypointNow is not consulted: waypoint 0.5
		// and rays -0.2 give 0.3 forward but -0.3 backward.
		if (carController.direction == 1) {
			if (!ignoreWaypointNow)
				steerInput = Mathf.Clamp(m_waypointinputSteer + rayInput, -1f, 1f);
			else
				steerInput = Mathf.Clamp(rayInput, -1f, 1f);
		} else
			steerInput = Mathf.Clamp(-m_waypointinputSteer - rayInput, -1f, 1f);
		
		//			BRAKE 
		if (!inBrakeZone) {
			// Outside zones, above speed 25 braking grows with steering: steer 0.4 gives brake
			// 0.34.
			if (carController.speed >= 25)
				brakeInput = Mathf.Lerp (0, .85f, Mathf.Abs (steerInput));
			else
				brakeInput = 0;
		} else {
			// Brake rises with overspeed relative to the zone limit: a 40 limit at speed 60 gives
			// t 0.5 and brake 0.5. At or below the limit Lerp clamps t to 0, so brake is 0. A limit
			// of 0, a traffic light, holds full brake and no gas.
			brakeInput = maximumSpeedInBrakeZone > 0 ? Mathf.Lerp (0, 1f, (carController.speed - maximumSpeedInBrakeZone) / (maximumSpeedInBrakeZone)) : 1f;
		}
				
				
		//		ACCELERATION
		if(!inBrakeZone){
			// Steer 1 with no ray input gives 0.9 gas; the clamp keeps gas between 0.75 and 1 at
			// speed.
			if (carController.speed >= 10)
			{
				if(!carController.changingGear)
					gasInput = Mathf.Clamp(1f - ((Mathf.Abs(m_waypointinputSteer/10) - (Mathf.Abs(rayInput/10)))), .75f, 1.0f);
				else
					gasInput = 0f;
			}
			else
			{
				if(!carController.changingGear)
					gasInput = 1f;
				else
					gasInput = 0f;
			}
		}
		else
		{
			// With a 40 limit at speed 20 gas is 0.5; at or above the limit it is 0.
			if(!carController.changingGear)
				gasInput = maximumSpeedInBrakeZone > 0 ? Mathf.Lerp(1f, 0f, carController.speed / maximumSpeedInBrakeZone) : 0f;
			else
				gasInput = 0f;
		}

		// CHECK WAYPINT DISTANCE
		if (_AIType == AIType.FollowWaypoints) {
			// The pass radius is measured from the car's pivot; after the last waypoint the index
			// wraps to 0 and lap rises, while totalWaypointPassed keeps counting across laps.
			if (waypointTarget.magnitude < nextWaypointPassRadius) {
				currentWaypoint++;
				totalWaypointPassed++;
				if (currentWaypoint >= waypoints.Length) {
					currentWaypoint = 0;
					lap++;
				}
			}
		}
		
		
	}

	/// <summary>
	/// Detects a stuck car and backs it out for up to two seconds.
	/// </summary>
	private void Resetting () {

		if (carController.speed <= 5) {
			// Time stopped at a traffic light is not counted as being stuck.
			if(_tform.InverseTransformDirection(rigid.velocity).z < 1 && !trafficLight)
				resetTime += Time.deltaTime;
			
		}

		// The rayInput of -1 is read by the next Navigation call before FixedRaycasts recomputes
		// it.
		if (resetTime >= 2) {
			carController.direction = -1;
			rayInput = -1;
		}
		
		if (carController.direction == -1) {
			reverseTime += Time.deltaTime;
		}

		// Reverse ends after 2 seconds or once speed reaches 20; the resetTime check keeps this
		// from touching direction when no stuck reset is in progress.
		if (reverseTime >= 2 || carController.speed >= 20) {
			if(resetTime != 0){
				carController.direction = 1;
				resetTime = 0;
				reverseTime = 0;
			}
			
		}

	}

	private void FixedRaycasts() {

		forward = _tform.TransformDirection(forwardVector);

		pivotPos.x = _tform.position.x;
		// Rays start at the car's centre, 0.25 above the front wheel, so low obstacles are still
		// hit.
		pivotPos.y = carController.FrontLeftWheelCollider.transform.position.y + 0.25f;
		pivotPos.z = _tform.position.z;


		//RELATED TO OBSTACLES
		// WIDE FRONT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (0.0f, _tform.up) * forward, out hit, wideRayLength, obstacleLayers))
		{
			// A hit counts if the collider is solid or tagged Bus; trigger colliders otherwise are
			// passed through.
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				// Colliders whose root is this car are skipped, so the car's own parts don't steer
				// it.
				if(hit.transform.root != _tform)
				{
					// Closer hits steer harder: a hit at 5 of 20 gives -0.75, pushing left.
					newinputSteer7 = Mathf.Lerp(-1.0f, 0.0f, hit.distance / wideRayLength);
					frontTurn = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;
					}

				}else{
					newinputSteer7 = 0;
					frontTurn = false;
				}
			}
			else
				{
					newinputSteer7 = 0;
					frontTurn = false;
				}

		} else {
			newinputSteer7 = 0;
			frontTurn = false;
		}
		
		// WIDE RIGHT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (25.0f, _tform.up) * forward, out hit, wideRayLength, obstacleLayers))
		{
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				if(hit.transform.root != _tform)
				{
					// Wide rays at ±25° weigh half as much as the front and tight rays.
					newinputSteer1 = Mathf.Lerp(-0.5f, 0.0f, hit.distance / wideRayLength);
					wideTurn = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;
						
					}

				} else {
					newinputSteer1 = 0;
					wideTurn = false;
				}
							
			}
			else
			{
				newinputSteer1 = 0;
				wideTurn = false;
			}
			
		} else{
			newinputSteer1 = 0;
			wideTurn = false;
		}
					
		//	WIDE LEFT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (-25.0f, _tform.up) * forward, out hit, wideRayLength, obstacleLayers))
		{
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				if(hit.transform.root != _tform)
				{
					newinputSteer4 = Mathf.Lerp(0.5f, 0.0f, hit.distance / wideRayLength);
					wideTurn1 = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;
						
					}

				} else {
					newinputSteer4 = 0;
					wideTurn1 = false;
				}
			}
			else
			{
				newinputSteer4 = 0;
				wideTurn1 = false;
			}
			
		} else {
			newinputSteer4 = 0;
			wideTurn1 = false;
		}
					
		//		TIGHT RIGHT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (7.0f, _tform.up) * forward, out hit, tightRayLength, obstacleLayers))
		{
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				if(hit.transform.root != _tform)
				{
					// Rays angled right yield negative steer and rays angled left positive, so
					// each ray steers away from its side.
					newinputSteer3 = Mathf.Lerp(-1.0f, 0.0f, hit.distance / tightRayLength);
					tightTurn = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;
						
					}

				} else {
					newinputSteer3 = 0;
					tightTurn = false;
				}
			}
			else
			{
				newinputSteer3 = 0;
				tightTurn = false;
			}
			
		} else {
			newinputSteer3 = 0;
			tightTurn = false;
		}
		
		//		TIGHT LEFT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (-7.0f, _tform.up) * forward, out hit, tightRayLength, obstacleLayers))
		{
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				if(hit.transform.root != _tform)
				{
					newinputSteer2 = Mathf.Lerp(1.0f, 0.0f, hit.distance / tightRayLength);
					tightTurn1 = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;
						
					}

				} else {
					newinputSteer2 = 0;
					tightTurn1 = false;
				}
			}
			else
			{
				newinputSteer2 = 0;
				tightTurn1 = false;
			}
			
		} else {
			newinputSteer2 = 0;
			tightTurn1 = false;
		}
		
		//		SIDE RIGHT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (90, _tform.up) * forward, out hit, sideRayLength, obstacleLayers))
		{
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				if(hit.transform.root != _tform) {
					// Side rays at ±90° are short, so they react only to nearby objects such as
					// walls beside the car.
					newinputSteer5 = Mathf.Lerp(-1.0f, 0.0f, hit.distance / sideRayLength);
					sideTurn = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;
						
					}

				} else {
					newinputSteer5 = 0;
					sideTurn = false;
				}
			}
			else
			{
				newinputSteer5 = 0;
				sideTurn = false;
			}
			
		} else {
			newinputSteer5 = 0;
			sideTurn = false;
		}
		
		//		SIDE LEFT
		if(Physics.Raycast(pivotPos, Quaternion.AngleAxis (-90, _tform.up) * forward, out hit, sideRayLength, obstacleLayers))
		{
			if(!hit.collider.isTrigger || hit.collider.CompareTag("Bus"))
			{
				if(hit.transform.root != _tform) {
					newinputSteer6 = Mathf.Lerp(1.0f, 0.0f, hit.distance / sideRayLength);
					sideTurn1 = true;
					
					if(hit.collider.CompareTag("Bus")){
						playerHit = true;

					}

				} else {
					newinputSteer6 = 0;
					sideTurn1 = false;
				}
			}
			else
			{
				newinputSteer6 = 0;
				sideTurn1 = false;
			}
			
		} else {
			newinputSteer6 = 0;
			sideTurn1 = false;
		}


		if (wideTurn || wideTurn1 || tightTurn || tightTurn1 || sideTurn || sideTurn1 || frontTurn)
			raycasting = true;
		else
			raycasting = false;

		
		// The sum can exceed ±1, e.g. near hits on the front and tight-right rays give close to
		// -2; Navigation clamps the final steer.
		if (raycasting)
			rayInput = newinputSteer1 + newinputSteer2 + newinputSteer3 + newinputSteer4 + newinputSteer5 + newinputSteer6 + newinputSteer7;
		else
			rayInput = 0;
		
		if (playerHit ) {
			ignoreWaypointDistantion = .1f;
		}
		
		// Beyond this threshold, obstacle avoidance overrides waypoint steering on the next step.
		if (raycasting && Mathf.Abs(rayInput) > ignoreWaypointDistantion ) {
			ignoreWaypointNow = true;
		} else {
			ignoreWaypointNow = false;
		}

		
	}

	/// <summary>
	/// Copies the computed inputs to the car controller.
	/// </summary>
	private void ApplyTorques () {
		if (carController.direction == 1) {
			// With a speed limit the factor stays 1 until 90% of maximumSpeed, then falls to 0:
			// max 100 at speed 95 gives 0.5.
			if(!limitSpeed)
				carController.gasInput = gasInput;
			else
				carController.gasInput = gasInput * Mathf.Clamp01( Mathf.Lerp (10f, 0f, carController.speed / maximumSpeed) );
		}
		
		else
			carController.gasInput = 0;
		
		// Eases toward the target steer; at a 0.02 s step the blend factor is 0.4 per step.
		if (smoothedSteer)
			carController.steerInput = Mathf.Lerp(carController.steerInput, steerInput, Time.deltaTime * 20f);
		else
			carController.steerInput = steerInput;
		
		// In reverse, gasInput goes to brakeInput while gas was set to 0 above.
		if (carController.direction == 1)
			carController.brakeInput = brakeInput;
		else
			carController.brakeInput = gasInput;
	}

	/// <summary>
	/// The zone's object must carry RCC_AIBrakeZone. Each entry into a zero-speed zone starts
	/// another six-and-a-quarter-second release timer.
	/// </summary>
	void OnTriggerEnter (Collider col) {
		if (col.CompareTag("BrakeZone")) {
			inBrakeZone = true;
			maximumSpeedInBrakeZone = col.gameObject.GetComponent<RCC_AIBrakeZone> ().targetSpeed;
			if (maximumSpeedInBrakeZone == 0) {
				trafficLight = true;
				StartCoroutine (CheckBrakeZone ());
				
			}
		}	
	}

	/// <summary>
	/// Leaving does not clear trafficLight; the running coroutine still does that.
	/// </summary>
	void OnTriggerExit (Collider col) {
		if (col.CompareTag("BrakeZone")) {
			inBrakeZone = false;
			maximumSpeedInBrakeZone = 0f;
		}
	}

	/// <summary>
	/// Releases a traffic-light stop after a fixed wait, even if the car is still inside the zone.
	/// </summary>
	IEnumerator CheckBrakeZone () {
		yield return new WaitForSeconds(6.25f);		
		inBrakeZone = false;
		trafficLight = false;
	}

	/// <summary>
	/// Restores forward driving with cleared inputs and timers; trafficLight, ignoreWaypointNow and
	/// waypoint progress are left unchanged.
	/// </summary>
	public void setResetAndReverseTime () {
		carController.direction = 1;
		inBrakeZone = false;
		rayInput = 0;
		steerInput = 0;
		gasInput = 0;
		brakeInput = 0;
		reverseTime = 0;
		resetTime = 0;
	}

	private void OnDrawGizmosSelected() {
		// _tform is set in Awake together with navigator, so this check keeps edit-mode drawing
		// from touching a missing agent.
		if (_tform && navigator.path.corners.Length > 0) {
			NavMeshPath debugPath = navigator.path; 
			Gizmos.color = Color.red;
			Gizmos.DrawLine(_tform.position, debugPath.corners[0]);
			
			int nextPosition = 1;
			while (nextPosition < debugPath.corners.Length) {
				Gizmos.DrawLine(debugPath.corners[nextPosition - 1], debugPath.corners[nextPosition]);
				nextPosition++;
			}
		}
	}
	
}
