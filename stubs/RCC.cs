// Stand-in for the car-physics kit (RCC) that drives the player's bus and the traffic cars: a plain car
// that turns its pedals and wheel into motion, with only the members the game's scripts use.
using UnityEngine;

public class RCC_WheelCollider : MonoBehaviour { }

public class RCC_CarControllerV3 : MonoBehaviour
{
	public bool canControl = true;
	public float speed;
	public int direction = 1;
	public bool changingGear = false;
	public float gasInput, brakeInput, steerInput;
	public RCC_WheelCollider FrontLeftWheelCollider;

	// km/h gained or lost per second, top speed in km/h, and degrees turned per second at full lock.
	private const float Acceleration = 20f, Braking = 60f, Drag = 2f, MaxSpeed = 60f, SteerRate = 40f;

	private void FixedUpdate()
	{
		// In reverse the brake pedal drives the car backwards and the gas pedal stops it, as in the kit;
		// without control it counts as no gas and full brake.
		float throttle = !this.canControl ? 0f : Pedal(this.direction == -1 ? this.brakeInput : this.gasInput);
		float stop = !this.canControl ? 1f : Pedal(this.direction == -1 ? this.gasInput : this.brakeInput);
		this.speed = Mathf.Clamp(this.speed + (throttle * Acceleration - stop * Braking - Drag) * Time.deltaTime, 0f, MaxSpeed);
		float turn = Mathf.Clamp(this.steerInput, -1f, 1f) * SteerRate * Mathf.Clamp01(this.speed / 20f) * this.direction;
		this.transform.Rotate(Vector3.up, turn * Time.deltaTime, Space.World);
		Vector3 move = this.transform.forward * (this.direction * this.speed / 3.6f * Time.deltaTime);
		Rigidbody body = this.GetComponent<Rigidbody>();
		if (Physics.Blocked(body, move))
		{
			this.speed = 0f;
			move = Vector3.zero;
		}
		this.transform.position += move;
		body.velocity = move / Time.deltaTime;
	}

	// A pedal reads 0 to 1: above 1 is fully pressed, and below 0 or NaN is released.
	private static float Pedal(float input)
	{
		return input > 0f ? Mathf.Min(input, 1f) : 0f;
	}
}

public class RCC_CreateAudioSource : MonoBehaviour
{
	/// <summary>A new child object named audioName holding an AudioSource with that clip, volume and loop.</summary>
	public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
	{
		GameObject holder = new GameObject(audioName);
		holder.transform.SetParent(go.transform);
		holder.transform.localPosition = Vector3.zero;
		AudioSource source = holder.AddComponent<AudioSource>();
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		source.volume = volume;
		source.clip = audioClip;
		source.loop = loop;
		if (playNow)
		{
			source.Play();
		}
		return source;
	}
}

/// <summary>Slows AI cars to targetSpeed; 0 marks a traffic light.</summary>
public class RCC_AIBrakeZone : MonoBehaviour
{
	public float targetSpeed;
}
