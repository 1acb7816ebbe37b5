// The start: does Unity's part. It builds the scenes (Scenes.cs), loads Title, then runs each command typed
// at the console as a frame and prints what a player would see or hear change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Length of one command frame in seconds; wait divides its argument by this, so "wait 1" runs
	/// 50 frames.
	/// </summary>
	public const float FrameTime = 0.02f;
	static readonly string[] Axes = { "Horizontal", "Vertical", "Mouse X", "Mouse Y" }, Buttons = { "Click", "Submit", "Menu" };

	static void Main()
	{
		Scenes.Register();
		SceneManager.LoadScene("Title");
		// LoadScene only marks Title as pending; this zero-length step ends by building it and
		// waking its scripts, without moving the clock.
		Engine.Step(0);
		Console.WriteLine("scene Title");
		// Stops when a script asks to quit or the input runs out; each line is one command.
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
		{
			string scene = SceneManager.GetActiveScene().name;
			// Taken before the command runs so Changes can compare it with the screen afterwards.
			Dictionary<string, string> before = Shown();
			// A complaint about the command is printed in place of the list of changes; an empty
			// list prints nothing.
			string said = Command(line) ?? Changes(before, scene);
			if (said != "")
				Console.WriteLine(said);
		}
		if (Engine.quit)
			Console.WriteLine("the game quits");
	}

	// Runs one command: a frame, or frames for wait. Returns what was wrong with it, or null.
	public static string Command(string line)
	{
		// The first word is the command and the rest its argument, which is split again at its
		// last space: "axis Mouse X 0.5" gives name "Mouse X" and value 0.5, while "mouse 100 200"
		// gives name "100", read as x, and value 200.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		int cut = arg.LastIndexOf(' ');
		string name = cut < 0 ? arg : arg[..cut];
		bool number = Number(arg[(cut + 1)..], out float value);
		GameObject selected = EventSystem.current.currentSelectedGameObject;
		switch (words[0])
		{
			case "axis" when number && Axes.Contains(name):
				Input.SetAxis(name, value);
				break;
			// The whole argument names the button, which is up during the frame this command runs.
			case "key" when Buttons.Contains(arg):
				Input.ReleaseButton(arg);
				break;
			case "mouse" when number && Number(name, out float x):
				Input.mousePosition = new Vector3(x, value, 0);
				break;
			// Only reaches the input field a script has selected; the text is set outright, with
			// no event.
			case "type" when selected && selected.GetComponent<InputField>() != null:
				selected.GetComponent<InputField>().text = arg;
				break;
			// A button that is not usable still costs a frame, and no error is reported.
			case "press" when Find<Button>(arg) is Button button:
				if (button.interactable)
					button.onClick.Invoke();
				break;
			// The guard covers both words; a control registered with no action for that word does
			// nothing.
			case "hover" or "leave" when GameObject.Find(arg) && Scenes.pointer.TryGetValue(arg, out var events):
				(words[0] == "hover" ? events.enter : events.leave)?.Invoke();
				break;
			// Setting the value fires the slider's listeners, as dragging it would.
			case "slide" when number && Find<Slider>(name) is Slider slider:
				slider.value = value;
				break;
			case "wait" when number:
				// Seconds become whole frames: "wait 0.1" gives 5 frames. It returns early so that
				// no extra frame follows.
				for (int i = (int)Math.Round(value / FrameTime); i > 0; i--)
					Engine.Step(FrameTime);
				return null;
			default:
				return "unknown command or name: " + line;
		}
		// Every other command gets exactly one frame after its input is applied.
		Engine.Step(FrameTime);
		return null;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same on any machine.
	/// </summary>
	static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	/// <summary>
	/// Null when no active object has the name or when it lacks the component.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		GameObject g = GameObject.Find(name);
		return g ? g.GetComponent<T>() : null;
	}

	// What the screen shows: each object by its path, and what is read off it under "path what".
	static Dictionary<string, string> Shown()
	{
		var shown = new Dictionary<string, string>();
		// Inactive objects are included so that hiding one reports it hidden instead of gone.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
		{
			GameObject g = t.gameObject;
			string path = g.name;
			// Parents' names are prefixed, as in "SettingsPanel/SettingsContainer/Apply"; objects
			// with the same path share one entry, and the last one read wins.
			for (Transform p = t.parent; p != null; p = p.parent)
				path = p.gameObject.name + "/" + path;
			// Uses the object's own flag, so a child of a hidden parent still reads shown.
			shown[path] = g.activeSelf ? "shown" : "hidden";
			// A null reading, as from a missing component, adds no entry.
			void Read(string what, object value)
			{
				if (value != null)
					shown[path + " " + what] = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			// Line breaks become " | " so that each change prints on one console line.
			Read("text", g.GetComponent<Text>()?.text.Replace("\n", " | "));
			Read("field", g.GetComponent<InputField>()?.text);
			Read("sprite", g.GetComponent<Image>()?.sprite?.name);
			Read("value", g.GetComponent<Slider>()?.value);
			Read("usable", g.GetComponent<Button>()?.interactable);
			Read("hears", g.GetComponent<AudioListener>()?.enabled);
			Read("at", (t as RectTransform)?.anchoredPosition);
			Read("position", g.GetComponent<FollowMouse>() || g.GetComponent<CharacterController>() ? t.position : null);
			// Whole degrees, so rounding noise in the rotation does not show as a change.
			Read("facing", g.GetComponent<CharacterController>() ? t.rotation.eulerAngles.y.ToString("F0") : null);
			Read("pitch", g.GetComponent<Camera>() ? t.localRotation.eulerAngles.x.ToString("F0") : null);
			Read("offset", g.GetComponent<MeshRenderer>()?.sharedMaterial.GetTextureOffset("_MainTex"));
			SettingsScreen s = g.GetComponent<SettingsScreen>();
			Read("emission", s?.BrightnessMat.GetColor("_EmissionColor"));
			// Read only once the mixer holds a value under that name.
			Read("masterVol", s != null && s.MasterVol.GetFloat("masterVol", out float db) ? db.ToString("F1") : null);
		}
		return shown;
	}

	// A line for each change; after a scene load, only its name.
	static string Changes(Dictionary<string, string> before, string scene)
	{
		// After a load the old snapshot describes another scene, so only the new name is reported.
		if (SceneManager.GetActiveScene().name != scene)
			return "scene " + SceneManager.GetActiveScene().name;
		Dictionary<string, string> after = Shown();
		// Readings whose value changed come first, then objects that appeared or went; keys with a
		// space are readings, not objects, so they are left out of the last two.
		IEnumerable<string> lines = after.Where(a => before.TryGetValue(a.Key, out string old) && old != a.Value).Select(a => a.Key + ": " + a.Value)
			.Concat(after.Keys.Except(before.Keys).Where(k => !k.Contains(' ')).Select(k => k + " appears"))
			.Concat(before.Keys.Except(after.Keys).Where(k => !k.Contains(' ')).Select(k => k + " goes"));
		return string.Join("\n", lines);
	}
}
