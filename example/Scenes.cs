// The scenes that Unity would load, built in code: the objects the scripts need, with their names, tags,
// layers, children, inspector values and UI events. No art: sprites and materials are blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Layer index for the dark barriers and the exit; Register names it so that
	/// NameToLayer("Barrier") finds it.
	/// </summary>
	const int Barrier = 8;
	/// <summary>
	/// Small fits torches and sconces; Across is 3 wide, more than the 2.5-unit gap between the
	/// walls' inner faces at x -1.25 and 1.25, so nothing passes beside it.
	/// </summary>
	static readonly Vector3 Small = new Vector3(0.5f, 0.5f, 0.5f), Across = new Vector3(3, 2, 0.5f);

	// What the pointer entering and leaving a control calls, by the control's name.
	public static readonly Dictionary<string, (Action enter, Action leave)> pointer = new Dictionary<string, (Action, Action)>();

	/// <summary>
	/// Must run before the first LoadScene, because loading calls the builder registered under the
	/// scene's name.
	/// </summary>
	public static void Register()
	{
		LayerMask.layerNames[Barrier] = "Barrier";
		SceneManager.builders["Title"] = Title;
		SceneManager.builders["Game"] = Game;
		SceneManager.builders["Credits"] = Credits;
	}

	/// <summary>
	/// The splash button starts hidden, and clicking it calls EnterGame.
	/// </summary>
	static void Title()
	{
		pointer.Clear();
		TitleScreen title = new GameObject("TitleScreen").AddComponent<TitleScreen>();
		title.EnterSplash = UI<Button>("EnterSplash").gameObject;
		title.EnterSplash.GetComponent<Button>().onClick.AddListener(title.EnterGame);
		title.EnterSplash.SetActive(false);
		UI<Button>("Enter").onClick.AddListener(title.EnterClicked);
		UI<Button>("Settings").onClick.AddListener(title.SettingsClicked);
		UI<Button>("Credits").onClick.AddListener(title.CreditsClicked);
		UI<Button>("Quit").onClick.AddListener(title.QuitClicked);
		// The title's panel is built without the in-game Quit and Title buttons.
		title.Settings = Settings(false);
		// FollowMouse is added through UI, so the cursor object gets a RectTransform before its
		// Image.
		UI<FollowMouse>("Cursor").gameObject.AddComponent<Image>();
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<AudioLoader>();
	}

	static void Game()
	{
		pointer.Clear();
		GameObject player = new GameObject("Player");
		player.layer = 2; // Unity's Ignore Raycast, outside the torch ray's mask
		// The back wall spans z -2 to -1, so the player's box, 0.5 deep, starts just clear of it
		// at -0.85 to -0.35.
		player.transform.position = new Vector3(0, 0, -0.6f);
		player.AddComponent<CharacterController>().size = new Vector3(0.5f, 1, 0.5f);
		MoveCharacter move = player.AddComponent<MoveCharacter>();
		GameFlow flow = player.AddComponent<GameFlow>();
		player.AddComponent<AudioListener>();
		move.camObject = Child("Camera", player.transform);
		move.camObject.AddComponent<Camera>();
		PickupPlaceTorch hands = move.camObject.AddComponent<PickupPlaceTorch>();
		hands.HeldTorch = Child("HeldTorch", move.camObject.transform);
		hands.HeldTorch.SetActive(false);
		// Only the Default and Barrier layers, so the torch ray skips the player on layer 2.
		hands.layer = new LayerMask { value = 1 << 0 | 1 << Barrier };
		hands.CursorImage = UI<Image>("Cursor");
		hands.CursorImage.gameObject.AddComponent<FollowMouse>();
		hands.CursorInfo = UI<Text>("CursorInfo");
		hands.defaultCursor = new Sprite { name = "default" };
		hands.handCursor = new Sprite { name = "hand" };

		MessageBox box = flow.Message = UI<MessageBox>("MessageBox");
		// One assignment both records the docked position and puts the box there at the start.
		box.dockedPosition = ((RectTransform)box.transform).anchoredPosition = new Vector2(0, -400);
		box.messagePosition = new Vector2(0, -250);
		box.inputPosition = new Vector2(0, -150);
		box.MessageText = UI<Text>("MessageText", box.transform);
		box.InputText = UI<InputField>("InputField", box.transform);
		box.SubmitButton = UI<Button>("Submit", box.transform);
		box.SubmitButton.onClick.AddListener(box.SubmitInput);
		UI<Button>("Close", box.transform).onClick.AddListener(box.Close);
		// The in-game panel also gets Quit and Title buttons; its return value is not kept here.
		Settings(true);

		// A disabled listener, so only the player's listener reads as hearing.
		new GameObject("FallbackCamera").AddComponent<AudioListener>().enabled = false;
		// Surface and Surface2 share one material, and only Surface has the offset animator;
		// reading a renderer's material property gives that renderer its own copy and leaves the
		// other on the shared one.
		Material rock = new Material { name = "rock" };
		GameObject surface = new GameObject("Surface");
		surface.AddComponent<MeshRenderer>().sharedMaterial = rock;
		surface.AddComponent<AnimateMaterialOffset>();
		new GameObject("Surface2").AddComponent<MeshRenderer>().sharedMaterial = rock;

		// A straight corridor along z. Each dark barrier stops you where its holder stands on your right
		// and the next torch lies on your left.
		Box("BackWall", new Vector3(0, 0, -1.5f), new Vector3(5, 2, 1));
		// Inner faces at x -1.25 and 1.25; both walls run from z -3 to 37.
		Box("LeftWall", new Vector3(-1.75f, 0, 17), new Vector3(1, 2, 40));
		Box("RightWall", new Vector3(1.75f, 0, 17), new Vector3(1, 2, 40));
		// The first holder, beside the start, has no barrier, so its torch is already lit.
		Holder("torch", -0.6f, null);
		// For n from 2 to 9, z = 4(n-1). At n = 2 the barrier stands at z 4, its holder at 3.4 and
		// the floor torch back at -0.6 beside the start; at n = 9 the barrier is at 32, and the
		// exit follows at 36.
		for (int n = 2; n <= 9; n++)
		{
			float z = 4 * (n - 1);
			Box("FloorTorch" + n, new Vector3(-1, 0, z - 4.6f), Small, "Torch");
			Holder("torch" + n, z - 0.6f, Box("Barrier" + n, new Vector3(0, 0, z), Across, layer: Barrier));
		}
		// The exit sits on the barrier layer, so the torch ray can hit it, and it carries the End
		// tag.
		Box("Exit", new Vector3(0, 0, 36), Across, "End", Barrier);
	}

	static void Credits()
	{
		pointer.Clear();
		CreditTransition credits = UI<CreditTransition>("CreditsPanel");
		((RectTransform)credits.transform).sizeDelta = new Vector2(600, 200);
		credits.transitionSpeed = 100;
		credits.CreditsText = UI<Text>("CreditsText", credits.transform);
		// The text splits into three lines, so the Text here reports a preferred height of 60.
		credits.CreditsText.text = "A game by its developers\n\nThank you for playing.";
	}

	// The holder's torch is lit already without a barrier to clear.
	static void Holder(string name, float z, GameObject barrier)
	{
		GameObject holder = new GameObject(name);
		holder.transform.position = new Vector3(1, 0, z);
		WallTorch wall = holder.AddComponent<WallTorch>();
		GameObject sconce = Box("Sconce", holder.transform.position, Small, "Sconce", 0, holder.transform);
		wall.Torch = Box("PlacedTorch", holder.transform.position, Small, "PlacedTorch", 0, holder.transform);
		sconce.SetActive(barrier != null);
		wall.Torch.SetActive(barrier == null);
		wall.ActivateWith = new GameObject[0];
		wall.DeactivateWith = barrier == null ? new[] { sconce } : new[] { sconce, barrier };
	}

	/// <summary>
	/// The container starts hidden; each slider's listener ignores the new value and calls the
	/// screen's handler.
	/// </summary>
	static SettingsScreen Settings(bool inGame)
	{
		SettingsScreen s = UI<SettingsScreen>("SettingsPanel");
		s.SettingsContainer = Child("SettingsContainer", s.transform);
		s.SettingsContainer.SetActive(false);
		Transform c = s.SettingsContainer.transform;
		s.ConfirmNote = Child("ConfirmNote", c);
		s.BrightnessNote = Child("BrightnessNote", c);
		s.BrightnessSlider = UI<Slider>("Brightness", c);
		s.BrightnessSlider.onValueChanged.AddListener(v => s.BrighnessChanged());
		s.BrightnessText = UI<Text>("BrightnessText", c);
		s.DelaySlider = UI<Slider>("Delay", c);
		s.DelaySlider.onValueChanged.AddListener(v => s.DelayChanged());
		s.DelayText = UI<Text>("DelayText", c);
		s.VolumeSlider = UI<Slider>("Volume", c);
		s.VolumeSlider.onValueChanged.AddListener(v => s.VolumeChanged());
		s.VolumeText = UI<Text>("VolumeText", c);
		Button cancel = UI<Button>("Cancel", c);
		cancel.onClick.AddListener(s.ClickedCancel);
		s.CancelText = UI<Text>("CancelText", cancel.transform);
		s.ApplyButton = UI<Button>("Apply", c);
		s.ApplyButton.onClick.AddListener(s.ClickedApply);
		s.BrightnessMat = new Material { name = "brightness" };
		s.MasterVol = new AudioMixer { name = "mixer" };
		// The pointer entering the brightness slider shows its note, and leaving hides it.
		pointer["Brightness"] = (s.ShowBrightnessNote, s.HideBrightnessNote);
		if (inGame)
		{
			Button quit = UI<Button>("Quit", c), title = UI<Button>("Title", c);
			quit.onClick.AddListener(s.ClickedQuit);
			title.onClick.AddListener(s.ClickedTitle);
			s.QuitText = UI<Text>("QuitText", quit.transform);
			s.TitleText = UI<Text>("TitleText", title.transform);
			// Both buttons share one pair: nothing on entering, HoverExit on leaving.
			pointer["Quit"] = pointer["Title"] = (null, s.HoverExit);
		}
		return s;
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject g = new GameObject(name);
		// A null parent leaves the object at the root.
		g.transform.parent = parent;
		return g;
	}

	// A UI object: its transform is a RectTransform.
	static T UI<T>(string name, Transform parent = null) where T : Component, new()
	{
		GameObject g = new GameObject(name);
		// Adding a RectTransform replaces the default Transform, so the parent must be set on the
		// new one.
		g.AddComponent<RectTransform>().parent = parent;
		return g.AddComponent<T>();
	}

	/// <summary>
	/// A child with a box collider of the given size, centred at the position; tag and layer
	/// default to "Untagged" and 0.
	/// </summary>
	static GameObject Box(string name, Vector3 at, Vector3 size, string tag = "Untagged", int layer = 0, Transform parent = null)
	{
		GameObject g = Child(name, parent);
		g.transform.position = at;
		g.AddComponent<Collider>().size = size;
		g.tag = tag;
		g.layer = layer;
		return g;
	}
}
