// Stand-in for the Unity engine: box colliders, rigidbodies, raycasts, trigger messages and navigation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An axis-aligned box of size around its object's position; rotation is ignored.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		public Rigidbody attachedRigidbody { get { return this.GetComponentInParent<Rigidbody>(); } }
	}

	public class CapsuleCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!this.isKinematic)
			{
				this.velocity += force * Time.deltaTime;
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;

		public Transform transform { get { return this.collider.transform; } }
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		private static List<Collider> Colliders()
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		/// <summary>Every enabled collider the ray enters within maxDistance, triggers included; masks are ignored.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 d = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				float t = Enter(c, origin, d);
				if (t >= 0f && t <= maxDistance)
				{
					hits.Add(new RaycastHit { collider = c, distance = t, point = origin + d * t });
				}
			}
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = RaycastAll(origin, direction, maxDistance).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		/// <summary>The stand-in's own: whether moving a body's solid colliders by move runs them into another solid collider.</summary>
		public static bool Blocked(Rigidbody body, Vector3 move)
		{
			List<Collider> all = Colliders().Where(c => !c.isTrigger).ToList();
			return all.Any(a => a.attachedRigidbody == body && all.Any(b => b.attachedRigidbody != body && Overlap(a, b, move) && !Overlap(a, b, Vector3.zero)));
		}

		/// <summary>Sends OnTriggerEnter, OnTriggerStay and OnTriggerExit for the boxes that overlap, at least one a trigger and one with a Rigidbody.</summary>
		internal static void Step()
		{
			List<Collider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody || b.attachedRigidbody) && Overlap(a, b, Vector3.zero))
					{
						now.Add((a, b));
					}
				}
			}
			foreach ((Collider, Collider) pair in now)
			{
				Send(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach ((Collider, Collider) pair in contacts.Where(p => !now.Contains(p)).ToList())
			{
				Send(pair, "OnTriggerExit");
			}
			contacts = now;
		}

		private static void Send((Collider, Collider) pair, string message)
		{
			Deliver(pair.Item1, pair.Item2, message);
			Deliver(pair.Item2, pair.Item1, message);
		}

		private static void Deliver(Collider self, Collider other, string message)
		{
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body && body.gameObject != self.gameObject)
			{
				targets.Add(body.gameObject);
			}
			foreach (MonoBehaviour m in targets.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (m && m.enabled && m.gameObject.activeInHierarchy)
				{
					Engine.Send(m, message, other);
				}
			}
		}

		private static bool Overlap(Collider a, Collider b, Vector3 move)
		{
			Vector3 d = a.transform.position + move - b.transform.position;
			Vector3 reach = (a.size + b.size) * 0.5f;
			return Mathf.Abs(d.x) < reach.x && Mathf.Abs(d.y) < reach.y && Mathf.Abs(d.z) < reach.z;
		}

		/// <summary>The distance at which the ray enters the box, or -1 when it misses or starts inside it.</summary>
		private static float Enter(Collider c, Vector3 origin, Vector3 d)
		{
			Vector3 lo = c.transform.position - c.size * 0.5f, hi = c.transform.position + c.size * 0.5f;
			float near = 0f, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i])
					{
						return -1f;
					}
					continue;
				}
				float t1 = (lo[i] - origin[i]) / d[i], t2 = (hi[i] - origin[i]) / d[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			return near > 0f && near <= far ? near : -1f;
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	/// <summary>All ground is walkable, and a path is the straight line from its start to its end.</summary>
	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}

	/// <summary>Always on the mesh; it steers toward its destination but doesn't move its object.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float radius, speed, angularSpeed, height;
		public int avoidancePriority;
		public Vector3 destination;

		public NavMeshPath path { get; } = new NavMeshPath();
		public bool isOnNavMesh { get { return true; } }

		public Vector3 desiredVelocity
		{
			get
			{
				Vector3 d = this.destination - this.transform.position;
				return d.magnitude < 0.1f ? Vector3.zero : d.normalized * this.speed;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			this.destination = target;
			return NavMesh.CalculatePath(this.transform.position, target, -1, this.path);
		}
	}
}
