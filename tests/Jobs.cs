// One test a job of ../shared/JOBS.md, played through the scenes that example/ builds with its commands,
// then the rules the jobs rest on.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor's Restart runs before every test.
/// Tests share the engine and the scripts' statics, so with parallelization disabled they run one
/// at a time.
/// </summary>
public class Jobs
{
	public Jobs() => Restart();

	// A fresh run: the engine and the scripts' statics cleared, Title loaded.
	static void Restart()
	{
		Engine.Reset();
		// Sets every non-public static field of every type in GameFlow's assembly to null, so
		// state left in statics by one test does not carry into the next.
		foreach (FieldInfo f in typeof(GameFlow).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic)))
			f.SetValue(null, null);
		Scenes.Register();
		SceneManager.LoadScene("Title");
		// A single zero-length step lets the freshly loaded Title scene start before the first
		// command.
		Engine.Step(0);
	}

	/// <summary>
	/// Each command must return null; any other result fails the test at that command.
	/// </summary>
	static void Do(params string[] commands)
	{
		foreach (string c in commands)
			Assert.Null(Program.Command(c));
	}

	/// <summary>
	/// GameObject.Find sees only active objects, so Get throws on a hidden or missing object
	/// instead of returning null.
	/// </summary>
	static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	static string Text(string name) => Get<Text>(name).text;
	/// <summary>
	/// Uses Unity's object-to-bool conversion, which is false when Find returns null, so this means
	/// an active object with that name exists.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name);
	static string Scene => SceneManager.GetActiveScene().name;
	static Transform Player => GameObject.Find("Player").transform;
	/// <summary>
	/// eulerAngles.x lies in 0 to 360, so looking down 30 degrees reads 30 and looking up 60
	/// degrees reads 300.
	/// </summary>
	static float Pitch => GameObject.Find("Camera").transform.localRotation.eulerAngles.x;
	static float BoxY => Get<RectTransform>("MessageBox").anchoredPosition.y;
	static bool Holding => Get<PickupPlaceTorch>("Camera").HeldTorch.activeSelf;

	/// <summary>
	/// The short wait gives the Game scene a frame to start after the splash is pressed.
	/// </summary>
	static void EnterGame() => Do("press Enter", "press EnterSplash", "wait 0.02");
	/// <summary>
	/// Each quarter is 15 units of Mouse X, which the tests check as 90 degrees of yaw; a negative
	/// count turns left. The axis is set back to 0 so the turn stops.
	/// </summary>
	static void Turn(int quarters) => Do("axis Mouse X " + 15 * quarters, "axis Mouse X 0");
	/// <summary>
	/// Holds forward for one second; the darkness test shows this reaches z 3.4, the first barrier.
	/// </summary>
	static void Walk() => Do("axis Vertical 1", "wait 1", "axis Vertical 0");

	// From the start: takes the torch on the left and faces along the corridor again.
	static void TakeFirstTorch()
	{
		EnterGame();
		Turn(-1);
		Do("key Click");
		Turn(1);
	}

	// Takes the first torch; then at each barrier places the torch held, names it and takes the next.
	static void PlayToExit()
	{
		TakeFirstTorch();
		// Runs eight barriers, naming torches Torch2 to Torch9; these are the eight names the
		// credits test expects.
		for (int n = 2; n <= 9; n++)
		{
			Walk();
			Turn(1);
			// The wait before Submit is needed before the typed name is accepted; without a name,
			// Submit stays disabled, as NameAPlacedTorch shows.
			Do("key Click", "type Torch" + n, "wait 1.1", "key Submit");
			// Turn(1), Turn(2), Turn(1) make a full turn: face the sconce, face the next floor
			// torch, then face the corridor again.
			Turn(2);
			Do("key Click");
			Turn(1);
		}
		Walk();
	}

	[Fact]
	public void TitleMenu()
	{
		Do("press Enter");
		Assert.True(Shown("EnterSplash"));
		Do("press Settings");
		Assert.True(Shown("SettingsContainer"));
		Do("press Credits");
		Assert.Equal("Credits", Scene);
		Do("key Click", "press Enter", "press EnterSplash");
		Assert.Equal("Game", Scene);
		// Quit is pressed on the Title scene, so the run is restarted to get back there from Game.
		Restart();
		Do("press Quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void WalkAndLook()
	{
		EnterGame();
		Do("axis Vertical 1", "axis Vertical 0");
		Assert.Equal(-0.4f, Player.position.z, 3);
		Turn(1);
		// Facing +x after the turn, a strafe moves z from -0.4 to -0.6, and Mouse Y -5 pitches
		// down 30 degrees.
		Do("axis Horizontal 1", "axis Horizontal 0", "axis Mouse Y -5", "axis Mouse Y 0");
		Assert.Equal(90, Player.rotation.eulerAngles.y, 3);
		Assert.Equal(-0.6f, Player.position.z, 3);
		Assert.Equal(30, Pitch, 3);
		// With the settings menu open, movement and look input are ignored, so yaw and x keep
		// their values.
		Do("key Menu", "axis Vertical 1", "axis Mouse X 1", "axis Vertical 0");
		Assert.Equal(90, Player.rotation.eulerAngles.y, 3);
		Assert.Equal(0, Player.position.x, 3);
	}

	[Fact]
	public void DarknessStopsYouAndTheExitEndsTheGame()
	{
		EnterGame();
		Walk();
		Assert.Equal("It's too dark to go on.", Text("MessageText"));
		Assert.Equal(3.4f, Player.position.z, 3);
		Restart();
		PlayToExit();
		Assert.Equal("Credits", Scene);
		Assert.True(GameFlow.GetBool("endTriggered"));
		Assert.False(GameObject.Find("Player"));
	}

	[Fact]
	public void CursorShowsWhatIsWithinReach()
	{
		EnterGame();
		(string, string) Seen() => (Get<Image>("Cursor").sprite.name, Text("CursorInfo"));
		Assert.Equal(("default", ""), Seen());
		Turn(1);
		Assert.Equal(("hand", "your light"), Seen());
		Turn(2);
		Assert.Equal(("hand", "torch"), Seen());
		// Moving the mouse and opening the menu return the cursor to its default look, even while
		// facing the torch.
		Do("mouse 400 300", "key Menu", "wait 0.02");
		Assert.Equal(("default", ""), Seen());
		Do("key Menu");
		Turn(1);
		Walk();
		Assert.Equal(("default", ""), Seen());
		Turn(1);
		Assert.Equal(("hand", "sconce"), Seen());
	}

	[Fact]
	public void PickUpATorch()
	{
		TakeFirstTorch();
		Assert.True(Holding);
		Assert.False(Shown("FloorTorch2"));
		Walk();
		Turn(-1);
		Do("key Click");
		Assert.Equal("The torch you hold is already quite weighty.", Text("MessageText"));
		Assert.True(Shown("FloorTorch3"));
	}

	[Fact]
	public void PlaceATorch()
	{
		EnterGame();
		Walk();
		Turn(1);
		Do("key Click");
		Assert.Equal("A torch could help eat away the darkness.", Text("MessageText"));
		Turn(2);
		Do("key Click");
		Turn(2);
		Do("key Click");
		WallTorch holder = Get<WallTorch>("torch2");
		Assert.False(Holding);
		Assert.True(holder.Torch.activeSelf);
		// Every object the sconce lists to switch off must be inactive once a torch is placed.
		Assert.All(holder.DeactivateWith, g => Assert.False(g.activeSelf));
		Assert.Equal("This torch bears a name. What is it?", Text("MessageText"));
		Assert.True(GameFlow.GetBool("isNaming"));
	}

	[Fact]
	public void NameAPlacedTorch()
	{
		TakeFirstTorch();
		Walk();
		Turn(1);
		// Submitting with no name typed leaves the box raised at -150 and naming still active.
		Do("key Click", "wait 3", "key Submit");
		Assert.Equal(-150, BoxY);
		Assert.False(Get<Button>("Submit").interactable);
		Assert.True(GameFlow.GetBool("isNaming"));
		// The leading space is part of the command text, yet the stored name is "Ember".
		Do("type  Ember", "press Submit", "wait 1.1");
		Assert.Equal("Ember", GameFlow.GetFlag("torch2"));
		Assert.False(GameFlow.GetBool("isNaming"));
		Assert.Equal(-400, BoxY);
		Assert.Equal("Ember", Text("CursorInfo"));
	}

	[Fact]
	public void ClickAPlacedTorch()
	{
		EnterGame();
		Turn(1);
		Do("key Click");
		Assert.Equal("This is as far as your light can take you.", Text("MessageText"));
		Turn(2);
		Do("key Click");
		Turn(2);
		Do("key Click");
		Assert.Equal("You cannot replace your light.", Text("MessageText"));
	}

	[Fact]
	public void MessageSlidesInAndDocksAfterTheDelay()
	{
		EnterGame();
		Turn(1);
		// Timeline from the click: sliding at 0.5 s, docked at -250 by 1.5 s and through 2.9 s,
		// sliding back at 3.4 s, and gone at -400 by 4.1 s.
		Do("key Click", "wait 0.5");
		Assert.InRange(BoxY, -400, -251);
		Do("wait 1");
		Assert.Equal(-250, BoxY);
		Do("wait 1.4");
		Assert.Equal(-250, BoxY);
		Do("wait 0.5");
		Assert.InRange(BoxY, -399, -251);
		Do("wait 0.7");
		Assert.Equal(-400, BoxY);
	}

	[Fact]
	public void SettingsPanel()
	{
		Do("key Menu");
		Assert.False(Shown("SettingsContainer"));
		EnterGame();
		Walk();
		SettingsScreen settings = Get<SettingsScreen>("SettingsPanel");
		Do("key Menu", "hover Brightness", "wait 3");
		Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
		Assert.True(Shown("BrightnessNote"));
		Do("leave Brightness", "slide Brightness 25", "slide Volume 1");
		Assert.False(Shown("BrightnessNote"));
		// A slider value of 25 gives an emission red of 0.5, and a volume of 1 gives 0 dB.
		Assert.Equal(0.5f, settings.BrightnessMat.GetColor("_EmissionColor").r, 3);
		Assert.True(settings.MasterVol.GetFloat("masterVol", out float db) && db == 0);
		Assert.Equal(("Cancel", true), (Text("CancelText"), Get<Button>("Apply").interactable));
		// Apply stores 25; the later 40 is undone by Cancel, so both the label and the saved
		// preference stay at 25.
		Do("press Apply", "slide Brightness 40", "press Cancel");
		Assert.Equal(("25", 25), (Text("BrightnessText"), PlayerPrefs.GetInt("brightness", 0)));
		Assert.Equal(("Close", false), (Text("CancelText"), Get<Button>("Apply").interactable));
		Do("press Cancel");
		Assert.False(Shown("SettingsContainer"));
		Assert.False(GameFlow.GetBool("inSettings"));
	}

	[Fact]
	public void CreditsNameYourTorchesThenReturnToTitle()
	{
		PlayToExit();
		string[] credits = Text("CreditsText").Split('\n');
		Assert.Equal("Before you stands the great outside world, beyond imagination.", credits[0]);
		Assert.Equal(Enumerable.Range(2, 8).Select(n => "Torch" + n), credits[8..16]);
		Assert.Equal("A game by its developers", credits[23]);
		Do("wait 3");
		// Three seconds in, the panel has scrolled to between 320 and 321.9. Credits still show at
		// 7.5 s and give way to Title by 8.5 s.
		Assert.InRange(Get<RectTransform>("CreditsPanel").anchoredPosition.y, 320, 321.9f);
		Do("wait 4.5");
		Assert.Equal("Credits", Scene);
		Do("wait 1");
		Assert.Equal("Title", Scene);
		// A click in Credits opened from the title returns to Title.
		Do("press Credits", "key Click");
		Assert.Equal("Title", Scene);
	}

	[Fact]
	public void FlagsResetForANewGameAndSurviveAReloadedScene()
	{
		EnterGame();
		GameFlow.SetFlag("torch2", "Ember");
		// Reloading Game must not add a second GameFlow, and flags set before the reload must
		// survive it.
		SceneManager.LoadScene("Game");
		Do("wait 0.02");
		Assert.Single(Object.FindObjectsOfType<GameFlow>(true));
		Assert.Equal("Ember", GameFlow.GetFlag("torch2"));
		// Title needs two presses, the second one confirming.
		Do("key Menu", "press Title", "press Title");
		Assert.Equal("Title", Scene);
		Assert.False(GameObject.Find("Player"));
		EnterGame();
		Assert.Equal("", GameFlow.GetFlag("torch2"));
	}

	[Fact]
	public void MusicPlaysOnThroughSceneLoads()
	{
		AudioLoader music = Object.FindObjectsOfType<AudioLoader>(true).Single();
		Do("press Credits", "key Click");
		Assert.Same(music, Object.FindObjectsOfType<AudioLoader>(true).Single());
	}

	[Fact]
	public void SurfaceScrollsItsOwnMaterialOnly()
	{
		EnterGame();
		Do("wait 1");
		// One second of scrolling moves Surface's offset by 0.01, while Surface2 stays at 0, so
		// the two do not share a material.
		Assert.Equal(0.01f, Get<MeshRenderer>("Surface").sharedMaterial.GetTextureOffset("_MainTex").y, 3);
		Assert.Equal(0f, Get<MeshRenderer>("Surface2").sharedMaterial.GetTextureOffset("_MainTex").y);
	}

	[Fact]
	public void PointerFollowsTheMouse()
	{
		Do("mouse 100 200");
		// Compares against Vector3.ToString, which prints two decimals.
		Assert.Equal("(100.00, 200.00, 0.00)", Get<Transform>("Cursor").position.ToString());
	}

	[Fact]
	public void FlagRules()
	{
		// Before the game starts and for unknown names alike, a flag reads as "", a bool as false
		// and an int as -1.
		Assert.Equal(("", false, -1), (GameFlow.GetFlag("torch"), GameFlow.GetBool("isNaming"), GameFlow.GetInt("torch")));
		EnterGame();
		Assert.Equal(("", false, -1), (GameFlow.GetFlag("none"), GameFlow.GetBool("none"), GameFlow.GetInt("none")));
		GameFlow.SetFlag("count", "7");
		GameFlow.SetFlag("lit", "True");
		// "7" parses to 7, but the text "True" still reads as false.
		Assert.Equal((7, false), (GameFlow.GetInt("count"), GameFlow.GetBool("lit")));
	}

	[Fact]
	public void CameraPitchIsHeldBetween60And300()
	{
		EnterGame();
		// -15 would pitch down 90 degrees but is held at 60. Then +20, 120 degrees up, ends at
		// 300. Another +4 would reach 276 but stays at 300.
		Do("axis Mouse Y -15", "axis Mouse Y 0");
		Assert.Equal(60, Pitch, 3);
		Do("axis Mouse Y 20", "axis Mouse Y 0");
		Assert.Equal(300, Pitch, 3);
		Do("axis Mouse Y 4", "axis Mouse Y 0");
		Assert.Equal(300, Pitch, 3);
	}

	[Fact]
	public void NewMessageRestartsItsTimeAndAnInterruptedSlideGoesBack()
	{
		EnterGame();
		Turn(1);
		// The second click at 2 s restarts the timer, so the box is still docked at 4.5 s and gone
		// by 6.5 s.
		Do("key Click", "wait 2", "key Click", "wait 2.5");
		Assert.Equal(-250, BoxY);
		Do("wait 2");
		Assert.Equal(-400, BoxY);
		// Closing during the slide-in sends the box back down within 0.4 s.
		Do("key Click", "wait 0.3", "press Close", "wait 0.2");
		Assert.InRange(BoxY, -399, -300);
		Do("wait 0.2");
		Assert.Equal(-400, BoxY);
		// With a delay of 0.5, the message has left by 2.6 s.
		Do("key Menu", "slide Delay 0.5", "key Menu", "key Click", "wait 2.6");
		Assert.Equal(-400, BoxY);
	}

	[Fact]
	public void SettingsRules()
	{
		EnterGame();
		// A delay of 2.3 is stored as 2.25, and a volume of 0.004 counts as muted at -80 dB.
		Do("key Menu", "slide Delay 2.3", "slide Volume 0.004");
		Assert.Equal(("2.25 seconds", 2.25f), (Text("DelayText"), PlayerPrefs.GetFloat("delay", 0)));
		Do("press Apply", "key Menu", "key Menu");
		Assert.Equal("Muted", Text("VolumeText"));
		Assert.True(Get<SettingsScreen>("SettingsPanel").MasterVol.GetFloat("masterVol", out float db) && db == -80);
		Do("press Quit");
		Assert.Equal(("Confirm?", true), (Text("QuitText"), Shown("ConfirmNote")));
		// Leaving the button clears the pending confirm, so the next press asks again instead of
		// quitting.
		Do("leave Quit", "press Quit");
		Assert.False(Engine.quit);
		Do("press Quit");
		Assert.True(Engine.quit);
		Do("press Title", "leave Title");
		Assert.Equal(("Title", false), (Text("TitleText"), Shown("ConfirmNote")));
	}
}
