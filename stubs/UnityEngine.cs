// Stand-in for the Unity engine: the members that the game's scripts call, and PlayerLoop, the frame
// loop and scene list that Unity runs itself. No rendering, physics, audio output or rotation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed, kept;

		internal virtual bool dead => destroyed;

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) => (a is null || a.dead) && (b is null || b.dead) || ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj, float t = 0)
		{
			// Unity destroys the object later in the same frame; here it is removed in the timer
			// pass of a later Frame, at least 0.01 s on.
			PlayerLoop.After(obj, t, () => { obj.destroyed = true; PlayerLoop.objects.Remove(obj as GameObject); });
		}

		public static void DontDestroyOnLoad(Object target)
		{
			target.kept = true;
		}

		// Copies come out active, as from a prefab asset.
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject o = original as GameObject;
			GameObject copy = new GameObject(o.name + "(Clone)") { tag = o.tag };
			copy.transform.position = o.transform.position;
			foreach (Component c in o.components)
			{
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			return copy as T;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			(copy as GameObject).transform.position = position;
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		/// <summary>
		/// Unlike Unity, SetActive only sets the flag: it calls no OnEnable or OnDisable.
		/// </summary>
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			PlayerLoop.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		internal override bool dead => gameObject.dead;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		Transform parent;
		Vector3 local;

		// Children keep their offset when the parent moves.
		public Vector3 position
		{
			get => parent is null ? local : parent.position + local;
			set => local = parent is null ? value : value - parent.position;
		}

		/// <summary>
		/// Always straight up here, because nothing rotates; in Unity it follows the rotation.
		/// </summary>
		public Vector3 up => new Vector3(0, 1, 0);

		public void SetParent(Transform p)
		{
			Vector3 world = position;
			parent = p;
			position = world;
		}
	}

	public class MonoBehaviour : Component
	{
		internal int state;

		public void StartCoroutine(IEnumerator routine)
		{
			PlayerLoop.Step(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.After(this, time, () => Call(methodName));
		}

		internal void Call(string method, params object[] args)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
		}
	}

	/// <summary>
	/// The loop that Unity runs and no script calls: 0.02 s frames, each with one FixedUpdate.
	/// </summary>
	public static class PlayerLoop
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<GameObject> objects = new List<GameObject>();
		static List<(Object owner, float at, Action run)> timers = new List<(Object, float, Action)>();
		static int frame;

		public static float time => frame * .02f;

		public static void Frame()
		{
			frame++;
			foreach (MonoBehaviour b in Behaviours().Where(b => b.state == 0))
			{
				b.state = 1;
				b.Call("Awake");
				b.Call("OnEnable");
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.state == 1))
			{
				b.state = 2;
				b.Call("Start");
			}
			Behaviours().ForEach(b => b.Call("FixedUpdate"));
			Behaviours().ForEach(b => b.Call("Update"));
			foreach (var t in timers.Where(t => t.at <= time + .001f).ToList())
			{
				timers.Remove(t);
				if (!t.owner.dead)
					t.run();
			}
		}

		public static void Run(float seconds)
		{
			for (float end = time + seconds - .001f; time < end;)
				Frame();
		}

		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				b.Call("OnApplicationFocus", focus);
				b.Call("OnApplicationPause", !focus);
			}
		}

		/// <summary>
		/// Forgets kept objects and pending timers, so that the next LoadScene starts from nothing.
		/// </summary>
		public static void Reset()
		{
			objects.ForEach(o => o.kept = false);
			timers.Clear();
		}

		static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

		// A delay of 0 or less runs on the next frame.
		internal static void After(Object owner, float delay, Action run)
		{
			timers.Add((owner, time + Math.Max(delay, .01f), run));
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				After(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => Step(owner, routine));
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion
	{
		/// <summary>
		/// Ignores its argument and gives the default quaternion, unlike Unity, which builds the
		/// rotation.
		/// </summary>
		public static Quaternion Euler(Vector3 euler) => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);

		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		/// <summary>
		/// Kept in memory only, unlike Unity, which saves the prefs between runs.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application
	{
		/// <summary>
		/// Never read here: frames are always 0.02 s, whatever this is set to.
		/// </summary>
		public static int targetFrameRate;

		public static void OpenURL(string url)
		{
			// Prints the address instead of opening it.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType;
		// The sum of what AddForce was given; no physics moves the body.
		public Vector3 force;

		public void AddForce(Vector3 f)
		{
			force += f;
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool mute;

		public void Play()
		{
			Console.WriteLine("Sound: " + clip?.name + (mute ? " (muted)" : ""));
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		UnityAction calls;

		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static Scene active;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName)
		{
			foreach (GameObject o in PlayerLoop.objects.Where(o => !o.kept).ToList())
			{
				o.destroyed = true;
				PlayerLoop.objects.Remove(o);
			}
			active.name = sceneName;
			// Unity finishes LoadScene in the next frame; this one removes the old objects and
			// builds the new scene before it returns.
			PlayerLoop.scenes[sceneName]();
		}
	}
}
