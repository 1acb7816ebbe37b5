/*
 * Title menu handlers: they hide the cursor on Awake, show the enter splash, open the shared
 * settings panel, load Credits or Game, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour {

	public GameObject EnterSplash;
	public SettingsScreen Settings;

	void Awake () {
		Cursor.visible = false;
	}
	
	public void EnterClicked()
	{
		EnterSplash.SetActive(true);
	}

	public void SettingsClicked()
	{
		Settings.Show();
	}

	public void CreditsClicked()
	{
		SceneManager.LoadScene("Credits");
	}

	public void EnterGame()
	{
		SceneManager.LoadScene("Game");
	}

	public void QuitClicked()
	{
		Application.Quit();
	}
}
