// Stand-in for the Unity engine: audio, animation and rendering. Nothing is heard or drawn: sounds
// played are printed, and Animation and Animator keep what is set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public static class AudioListener
	{
		/// <summary>While set, nothing is heard.</summary>
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
		public bool loop;

		/// <summary>A sound ends as soon as it is played.</summary>
		public bool isPlaying { get { return false; } }

		public void Play() { Played(this.clip); }
		public void PlayOneShot(AudioClip clip) { Played(clip); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Played(clip); }

		private static void Played(AudioClip clip)
		{
			if (!AudioListener.pause)
			{
				Console.WriteLine("[sound] " + (clip ? clip.name : "(no clip)"));
			}
		}
	}

	public class AnimationState
	{
		public float time, speed = 1f, length = 1f;
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public string playing = "";
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!this.states.ContainsKey(name))
				{
					this.states[name] = new AnimationState();
				}
				return this.states[name];
			}
		}

		public bool Play(string animation)
		{
			this.playing = animation;
			return true;
		}
	}

	public class Animator : Behaviour
	{
		public bool applyRootMotion;
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetInteger(string name, int value) { this.parameters[name] = value; }
		public void SetBool(string name, bool value) { this.parameters[name] = value; }
		public int GetInteger(string name) { return this.parameters.TryGetValue(name, out object v) ? (int)v : 0; }
		public bool GetBool(string name) { return this.parameters.TryGetValue(name, out object v) && (bool)v; }
	}

	public class Material
	{
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		/// <summary>The stand-in's own: the centre of the bounds relative to the pivot, in the object's axes.</summary>
		public Vector3 boundsOffset;
		private Material ownMaterial;

		public Material material { get { return this.ownMaterial ?? (this.ownMaterial = new Material()); } }
		public Bounds bounds { get { return new Bounds { center = this.transform.position + this.transform.rotation * this.boundsOffset }; } }
	}

	public class MeshRenderer : Renderer { }

	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
