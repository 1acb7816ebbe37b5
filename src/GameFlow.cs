/*
 * Keeps game state in a static string-to-string flag dictionary that every script reads. The first
 * instance is kept across scene loads, locks and hides the cursor, and resets the flags. GetFlag,
 * GetBool and GetInt return fallbacks (empty, false, -1) when the dictionary is missing or the key
 * is unset. DestroyPlayer removes the kept object and clears _self, so that a later scene's
 * GameFlow becomes the instance and resets the flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFlow : MonoBehaviour {

	static Dictionary<string, string> GameFlags;
	static GameFlow _self;

	public MessageBox Message;

	// Use this for initialization
	void Awake () {
		// An instance that survives from an earlier scene wins, and this duplicate is destroyed
		// before it can reset the flags.
		if(_self && _self != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		else if(!_self)
			_self = this;

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		// Flags are reset only when an instance is kept, so they carry over between scenes until
		// _self is cleared.
		ResetFlags();
		DontDestroyOnLoad(gameObject);
	}

	static void ResetFlags()
	{
		GameFlags = new Dictionary<string, string>();
		GameFlags["isNaming"] = "false";
		GameFlags["inSettings"] = "false";
		GameFlags["torch"] = "your light";
		GameFlags["endTriggered"] = "false";
	}

	public static void DestroyPlayer()
	{
		Destroy(_self.gameObject);
		GameObject fallbackCamera = GameObject.Find ("FallbackCamera");
		if(fallbackCamera != null)
		{
			_self.gameObject.GetComponent<AudioListener>().enabled = false;
			fallbackCamera.GetComponent<AudioListener>().enabled = true;
		}

		_self = null;
	}
	
	public static string GetFlag(string flag)
	{
		if(GameFlags == null)
			return "";

		if(!GameFlags.ContainsKey(flag))
		{
			Debug.Log("Flag not set: " + flag);
			return "";
		}

		return GameFlags[flag];
	}

	public static void SetFlag(string flag, string value)
	{
		if(GameFlags != null)
			GameFlags[flag] = value;
	}

	public static bool GetBool(string flag)
	{
		if(GameFlags == null)
			return false;

		if(!GameFlags.ContainsKey(flag))
		{
			Debug.Log("Flag not set: " + flag);
			return false;
		}

		// Only the exact string "true" counts as true.
		return GameFlags[flag] == "true";
	}

	public static int GetInt(string flag)
	{
		if(GameFlags == null)
			return -1;
		
		if(!GameFlags.ContainsKey(flag))
		{
			Debug.Log("Flag not set: " + flag);
			return -1;
		}
		
		return int.Parse(GameFlags[flag]);
	}

	/// <summary>
	/// Both helpers forward to the kept instance's MessageBox, so they need a live instance.
	/// </summary>
	public static void DisplayMessage(string msg)
	{
		_self.Message.DisplayMessage(msg);
	}

	public static void DisplayInput(string msg, string flagSet)
	{
		_self.Message.DisplayInput(msg, flagSet);
	}
}
