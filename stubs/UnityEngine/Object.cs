// Stand-in for the Unity engine: objects, components, scripts and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }

	public class SerializeField : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>A destroyed object equals null and tests false, as in Unity.</summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			// Only a GameObject can be cloned in this stub: passing a component throws
			// InvalidCastException, while Unity clones the component's GameObject and returns the
			// copy's matching component.
			return (T)(Object)Engine.Clone((GameObject)(Object)original, position, rotation, parent);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys at the end of the frame in which t seconds of game time have passed.</summary>
		public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		internal bool prefab;

		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			this.activeSelf = true;
			this.components.Add(new Transform { go = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)this.components[0]; } }

		public bool activeSelf { get; internal set; }

		public bool activeInHierarchy
		{
			get { return this.activeSelf && !this.prefab && !this.destroyed && (this.transform.p == null || this.transform.p.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (this.activeSelf != value)
			{
				Engine.Change(this, () => this.activeSelf = value);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in this.components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return this.components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			c.go = this;
			this.components.Add(c);
			if (c is MonoBehaviour m && this.activeInHierarchy && !Engine.loading)
			{
				Engine.Awake(m);
			}
			return c;
		}

		public static GameObject Find(string name)
		{
			// The name is compared whole, so a path containing slashes finds nothing here, unlike
			// Unity, which walks the hierarchy for such a path.
			return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return this.go; } }
		public Transform transform { get { return this.go.transform; } }
		public override string name { get { return this.go.name; } set { this.go.name = value; } }
		public string tag { get { return this.go.tag; } set { this.go.tag = value; } }

		public bool CompareTag(string tag) { return this.go.tag == tag; }
		public T GetComponent<T>() { return this.go.GetComponent<T>(); }

		/// <summary>
		/// Inactive parents are searched too, while Unity by default returns only components on
		/// active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = this.transform; t != null; t = t.p)
			{
				T found = t.go.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool isEnabled = true;

		/// <summary>
		/// Setting this only stores the flag, while Unity also calls OnEnable or OnDisable on the
		/// script.
		/// </summary>
		public bool enabled { get { return this.isEnabled; } set { this.isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class Transform : Component
	{
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return this.p; } set { this.SetParent(value); } }
		public Transform root { get { return this.p == null ? this : this.p.root; } }
		public int childCount { get { return this.children.Count; } }
		public Transform GetChild(int index) { return this.children[index]; }

		public Vector3 position
		{
			// The parent's scale is ignored here and in InverseTransformPoint, while Unity applies
			// it.
			get { return this.p == null ? this.localPosition : this.p.position + this.p.rotation * this.localPosition; }
			set { this.localPosition = this.p == null ? value : Quaternion.Inverse(this.p.rotation) * (value - this.p.position); }
		}

		public Quaternion rotation
		{
			get { return this.p == null ? this.localRotation : this.p.rotation * this.localRotation; }
			set { this.localRotation = this.p == null ? value : Quaternion.Inverse(this.p.rotation) * value; }
		}

		public Vector3 forward { get { return this.rotation * Vector3.forward; } }
		public Vector3 up { get { return this.rotation * Vector3.up; } }

		/// <summary>Moves under parent, keeping the world position and rotation.</summary>
		public void SetParent(Transform parent)
		{
			Vector3 pos = this.position;
			Quaternion rot = this.rotation;
			Engine.Change(this.go, () =>
			{
				this.p?.children.Remove(this);
				this.p = parent;
				parent?.children.Add(this);
			});
			this.position = pos;
			this.rotation = rot;
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			this.rotation = relativeTo == Space.Self ? this.rotation * q : q * this.rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			this.position = point + q * (this.position - point);
			this.rotation = q * this.rotation;
		}

		public Vector3 TransformDirection(Vector3 direction) { return this.rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(this.rotation) * direction; }
		public Vector3 InverseTransformPoint(Vector3 position) { return Quaternion.Inverse(this.rotation) * (position - this.position); }

		public Transform FindChild(string name) { return this.children.Find(c => c.name == name); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wait;
		internal AsyncOperation operation;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int level;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
