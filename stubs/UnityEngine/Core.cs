// Stand-in for the Unity engine (not Unity itself): objects, components, the frame loop, input, time and
// settings, as far as the game's scripts and its start use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual void Kill() => destroyed = true;
		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		// A destroyed object equals null and reads as false.
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);

		// Destroy waits for the end of the frame.
		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
		public static void DestroyImmediate(Object obj) { if (obj) obj.Kill(); }
		/// <summary>
		/// A component fails the cast to GameObject here, whereas Unity keeps the component's
		/// object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
		public static T[] FindObjectsOfType<T>(bool includeInactive) =>
			GameObject.all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform { get; private set; }
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			AddComponent<Transform>();
		}

		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable at once, and Awake on a first
		/// activation.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		// Awake comes once the scene is built, or in the next frame.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			if (component is Transform t)
			{
				components.Remove(transform);
				transform = t;
			}
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

		public void SendMessage(string methodName)
		{
			// A message nobody handles is dropped silently, while Unity by default logs an error.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				b.Call(methodName);
		}

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		// Children go with their parent.
		internal override void Kill()
		{
			base.Kill();
			all.Remove(this);
			foreach (Component c in components)
				c.destroyed = true;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Kill();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		readonly List<(string method, float time)> invokes = new List<(string, float)>();

		public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));
		public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);

		internal void RunInvokes()
		{
			foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(i);
				Call(i.method);
			}
		}

		// Messages reach private methods by name, as in Unity.
		internal void Call(string method, params object[] args) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, sizeDelta;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Ignores the type; Unity adds the required component when the script is added.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		/// <summary>
		/// Only sets the flag Program checks, whereas Unity ends the player.
		/// </summary>
		public static void Quit() => Engine.quit = true;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600, unlike Unity, which reports the real window.
		/// </summary>
		public const int width = 800, height = 600;
	}

	// Fed by the start.
	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttonsUp = new HashSet<string>(), nextUp = new HashSet<string>();
		static Vector3 pointer;

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);
		// A locked cursor stays at the screen centre.
		public static Vector3 mousePosition
		{
			get => Cursor.lockState == CursorLockMode.Locked ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0) : pointer;
			set => pointer = value;
		}

		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		// The button is up for the whole next frame.
		public static void ReleaseButton(string buttonName) => nextUp.Add(buttonName);
	}

	public struct LayerMask
	{
		// Filled by the start, as Unity's project settings name the layers.
		public static readonly string[] layerNames = new string[32];
		public int value;
		public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
	}

	/// <summary>The host's side: the start runs frames through it.</summary>
	public static class Engine
	{
		internal static readonly List<Object> doomed = new List<Object>();
		public static bool quit;

		static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;
		static MonoBehaviour[] Running() => Object.FindObjectsOfType<MonoBehaviour>(false);

		internal static void Awake()
		{
			foreach (MonoBehaviour b in Running())
				if (!b.awoken && Live(b))
				{
					b.awoken = true;
					b.Call("Awake");
				}
		}

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.buttonsUp = Input.nextUp;
			Input.nextUp = new HashSet<string>();
			Awake();
			foreach (MonoBehaviour b in Running())
				if (!b.started && Live(b))
				{
					b.started = true;
					b.Call("Start");
				}
			// FixedUpdate runs once per step whatever deltaTime is, while Unity runs it on its own
			// fixed timestep, zero or more times a frame.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in Running())
					if (Live(b))
						b.Call(message);
			foreach (MonoBehaviour b in Running())
				if (b)
					b.RunInvokes();
			foreach (Object o in doomed)
				Object.DestroyImmediate(o);
			doomed.Clear();
			SceneManager.LoadPending();
		}

		// Clears what one run leaves, for another in the same process.
		public static void Reset()
		{
			foreach (GameObject g in GameObject.all.ToArray())
				g.Kill();
			doomed.Clear();
			PlayerPrefs.prefs.Clear();
			Input.axes.Clear();
			Input.nextUp.Clear();
			Cursor.lockState = CursorLockMode.None;
			Time.time = 0;
			quit = false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		// The start registers a builder for each scene, as Unity's build settings list them.
		public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static Scene active;
		static string pending;

		public static Scene GetActiveScene() => active;
		// Done at the end of the frame.
		public static void LoadScene(string sceneName) => pending = sceneName;

		internal static void LoadPending()
		{
			if (pending == null)
				return;
			foreach (GameObject g in GameObject.all.ToArray())
				if (!g.kept && g.transform.parent == null)
					Object.DestroyImmediate(g);
			active = new Scene { name = pending };
			pending = null;
			builders[active.name]();
			Engine.Awake();
		}
	}
}
