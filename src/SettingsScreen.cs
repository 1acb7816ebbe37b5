/*
 * Runs the settings panel for brightness, message delay and master volume. Slider changes are
 * written straight to PlayerPrefs and applied live. Apply makes the current values the new
 * originals. Cancel restores the originals, or closes the panel when nothing is pending. Show and
 * Close toggle the panel, the inSettings flag that pauses movement, and the cursor lock. The Menu
 * button toggles the panel outside the Title scene. Quit and Title each need a second click, and
 * the confirmation is reset when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsScreen : MonoBehaviour {

	public GameObject SettingsContainer;
	public GameObject ConfirmNote;
	public GameObject BrightnessNote;
	public Text BrightnessText;
	public Slider BrightnessSlider;
	public Text DelayText;
	public Slider DelaySlider;
	public Text VolumeText;
	public Slider VolumeSlider;
	public Text CancelText;
	public Button ApplyButton;
	public Text QuitText, TitleText;
	public Material BrightnessMat;
	public AudioMixer MasterVol;

	int origBrightness;
	float origDelay, origVolume;
	bool valueHasChanged;
	bool confirmQuit, confirmTitle;
	CursorLockMode prevLockMode;

	// Use this for initialization
	void Start () {
		origBrightness = PlayerPrefs.GetInt("brightness", 0);
		origVolume = PlayerPrefs.GetFloat("volume", 0.65f);
		origDelay = PlayerPrefs.GetFloat("delay", 2f);
		// Forcing valueHasChanged to true makes the following ClickedCancel push the saved values
		// into the sliders, labels, material and mixer instead of closing the panel.
		valueHasChanged = true;
		ClickedCancel();
	}
	
	// Update is called once per frame
	void Update () {
		if(SceneManager.GetActiveScene().name == "Title")
			return;

		if(Input.GetButtonUp("Menu"))
		{
			if(SettingsContainer.activeSelf)
			{
				Close();
			}
			else
			{
				Show();
			}
		}
	}

	public void Show()
	{
		GameFlow.SetFlag("inSettings", "true");
		SettingsContainer.SetActive(true);
		origBrightness = PlayerPrefs.GetInt("brightness", 0);
		origVolume = PlayerPrefs.GetFloat("volume", 0.65f);
		origDelay = PlayerPrefs.GetFloat("delay", 2f);
		valueHasChanged = true;
		HoverExit();
		HideBrightnessNote();
		ClickedCancel();
		ApplyButton.interactable = false;
		// The current lock mode is saved so that Close can restore it.
		prevLockMode = Cursor.lockState;
		Cursor.lockState = CursorLockMode.Confined;
	}

	public void Close()
	{
		Cursor.lockState = prevLockMode;
		// After a restore this is None, so a Close without a matching Show unlocks the cursor.
		prevLockMode = CursorLockMode.None;
		GameFlow.SetFlag("inSettings", "false");
		SettingsContainer.SetActive(false);
	}

	void MarkChanged()
	{
		// Only the first change after an apply or a revert changes the Cancel label and enables
		// Apply.
		if(!valueHasChanged)
		{
			valueHasChanged = true;
			CancelText.text = "Cancel";
			ApplyButton.interactable = true;
		}
	}

	public void HoverExit()
	{
		if(QuitText != null)
			QuitText.text = "Quit";
		if(TitleText != null)
			TitleText.text = "Title";
		ConfirmNote.SetActive(false);
		confirmQuit = false;
		confirmTitle = false;
	}

	public void BrighnessChanged() {
		MarkChanged();
		int temp = Mathf.RoundToInt(BrightnessSlider.value);
		PlayerPrefs.SetInt("brightness", temp);
		// The slider value divided by 50 sets the emission brightness; for example, 25 gives grey
		// 0.5 and 50 gives white.
		BrightnessMat.SetColor("_EmissionColor", Color.HSVToRGB(0, 0, BrightnessSlider.value / 50));
		BrightnessText.text = temp.ToString();
	}

	public void DelayChanged() {
		MarkChanged();
		// Rounds to the nearest quarter second; for example, 2.37 × 4 = 9.48 rounds to 9, giving
		// 2.25.
		float temp = Mathf.Round(DelaySlider.value * 4) / 4;
		PlayerPrefs.SetFloat("delay", temp);
		DelayText.text = temp.ToString("N2") + " seconds";
	}

	public void VolumeChanged() {
		MarkChanged();
		float temp = VolumeSlider.value;
		PlayerPrefs.SetFloat("volume", temp);
		// Near zero maps to -80 dB. Otherwise the value becomes 20 × log10(v), so 0.65 gives about
		// -3.7 and 1 gives 0.
		if(temp < 0.005f)
		{
			temp = -80;
			VolumeText.text = "Muted";
		}
		else
		{
			VolumeText.text = Mathf.RoundToInt(temp * 100).ToString() + "%";
			temp = Mathf.Log10 (temp) * 20f;
		}
		MasterVol.SetFloat("masterVol", temp);
	}

	public void ShowBrightnessNote()
	{
		BrightnessNote.SetActive(true);
	}

	public void HideBrightnessNote()
	{
		BrightnessNote.SetActive(false);
	}

	public void ClickedApply()
	{
		valueHasChanged = false;
		CancelText.text = "Close";
		ApplyButton.interactable = false;
		origBrightness = PlayerPrefs.GetInt("brightness", 0);
		origVolume = PlayerPrefs.GetFloat("volume", 0.65f);
		origDelay = PlayerPrefs.GetFloat("delay", 2f);
	}

	public void ClickedCancel()
	{
		// With pending changes, Cancel reverts them; otherwise it closes the panel.
		if(valueHasChanged)
		{
			PlayerPrefs.SetFloat("volume", origVolume);
			float temp = origVolume;
			if(temp < 0.005f)
			{
				temp = -80;
				VolumeText.text = "Muted";
			}
			else
			{
				VolumeText.text = Mathf.RoundToInt(temp * 100).ToString() + "%";
				temp = Mathf.Log10 (temp) * 20f;
			}
			MasterVol.SetFloat("masterVol", temp);
			// SetValueWithoutNotify keeps the slider callbacks from firing and marking the panel
			// changed again.
			VolumeSlider.SetValueWithoutNotify(origVolume);
			
			PlayerPrefs.SetInt("brightness", origBrightness);
			BrightnessSlider.SetValueWithoutNotify(origBrightness);
			// Dividing by 50f avoids integer division on the int original, which would give only 0
			// or 1.
			BrightnessMat.SetColor("_EmissionColor", Color.HSVToRGB(0, 0, origBrightness / 50f));
			BrightnessText.text = origBrightness.ToString();
			
			PlayerPrefs.SetFloat("delay", origDelay);
			DelaySlider.SetValueWithoutNotify(origDelay);
			DelayText.text = origDelay.ToString("N2") + " seconds";
			

			valueHasChanged = false;
			CancelText.text = "Close";
			ApplyButton.interactable = false;
		}
		else
		{
			Close();
		}
	}

	public void ClickedQuit()
	{
		// The first click arms the confirmation and the second one quits; HoverExit disarms it in
		// between.
		if(confirmQuit)
		{
			Application.Quit();
		}
		else
		{
			QuitText.text = "Confirm?";
			confirmQuit = true;
			ConfirmNote.SetActive(true);
		}
	}

	public void ClickedTitle()
	{
		if(confirmTitle)
		{
			confirmQuit = false;
			confirmTitle = false;
			// Clearing the GameFlow instance lets a GameFlow in a later scene start with reset
			// flags.
			GameFlow.DestroyPlayer();
			SceneManager.LoadScene("Title");
		}
		else
		{
			TitleText.text = "Confirm?";
			confirmTitle = true;
			ConfirmNote.SetActive(true);
		}
	}
}
