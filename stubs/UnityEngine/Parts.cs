// Stand-in for Unity, written for this project: the components the scripts use, blank art, a flat
// NavMesh and UI text. Nothing is drawn, played or simulated beyond what the comments say.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => bools[name] = value;
		public void SetTrigger(string name) => bools[name] = true;
		/// <summary>Nothing reads a float back here.</summary>
		public void SetFloat(string name, float value) { }
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo();
	}

	public struct AnimatorStateInfo
	{
		/// <summary>No clip ever plays here.</summary>
		public bool IsName(string name) => false;
	}

	public class Animation : Behaviour
	{
		private string playing;

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}

		public bool IsPlaying(string animation) => playing == animation;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>Stand-in only: what was played, in order, since nothing is heard.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip) => played.Add(clip);
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public static class Resources
	{
		/// <summary>The art is missing: a blank placeholder named after the path's last part, out of the scene.</summary>
		public static Object Load(string path)
		{
			GameObject o = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
			o.AddComponent<Animator>();
			o.AddComponent<Animation>();
			return o;
		}
	}
}

namespace UnityEngine.AI
{
	/// <summary>The NavMesh is the flat floor y = 0.</summary>
	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool CalculatePath(Vector3 from, Vector3 to, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { Floor(from), Floor(to) };
			return true;
		}

		public static bool SamplePosition(Vector3 position, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = Floor(position) };
			return Math.Abs(position.y) <= maxDistance;
		}

		private static Vector3 Floor(Vector3 p) => new Vector3(p.x, 0, p.z);
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
