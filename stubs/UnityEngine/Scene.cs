// Stand-in for the Unity engine: materials, renderers, sound, the UI pieces and the event system, holding
// what the scripts set so that the start can show it. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name + " (Instance)";
			offsets = new Dictionary<string, Vector2>(source.offsets);
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : default;
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
		public void SetColor(string name, Color value) => colors[name] = value;
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial;
		bool ownCopy;

		// The first read gives this renderer its own copy; others sharing the asset keep it as it is.
		public Material material
		{
			get
			{
				if (!ownCopy)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownCopy = true;
				}
				return sharedMaterial;
			}
			set => sharedMaterial = value;
		}
	}

	public class Sprite : Object { }

	public class AudioSource : Behaviour { }

	public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		/// <summary>
		/// Always stores the value and returns true; Unity returns false for a name the mixer does
		/// not expose.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		Action listeners;
		public void AddListener(Action call) => listeners += call;
		public void Invoke() => listeners?.Invoke();
	}

	public class UnityEvent<T0>
	{
		Action<T0> listeners;
		public void AddListener(Action<T0> call) => listeners += call;
		public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		// Each line is 20 pixels high.
		public float preferredHeight => text.Split('\n').Length * 20;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class Slider : Behaviour
	{
		float current;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value
		{
			get => current;
			// Neither clamps to a range nor skips an unchanged value, so every set fires
			// onValueChanged; Unity clamps and notifies only on a change.
			set
			{
				current = value;
				onValueChanged.Invoke(value);
			}
		}

		public void SetValueWithoutNotify(float input) => current = input;
	}

	public class InputField : Behaviour
	{
		public string text = "";
		public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
	}
}
