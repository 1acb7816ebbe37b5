/*
 * Slides a UI panel between a docked position and a message or input position, shows timed
 * messages, and stores typed text in a GameFlow flag. StartTransition sets the start and target
 * that Update lerps between over transitionLength seconds. DisplayMessage schedules
 * CloseAfterDelay after the slide plus the saved delay. DisplayInput sets isNaming, which pauses
 * MoveCharacter until Submit or the button stores the trimmed text under the requested flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class MessageBox : MonoBehaviour {

	public Text MessageText;
	public InputField InputText;
	public Button SubmitButton;
	public float transitionLength = 1f;
	public Vector2 dockedPosition;
	public Vector2 messagePosition;
	public Vector2 inputPosition; 

	bool isTransitioning = false;
	float timer;
	Vector2 startPos, targetPos;
	RectTransform rt;
	string curFlag = "";

	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if(isTransitioning)
		{
			timer += Time.deltaTime;
			// Vector2.Lerp clamps t at 1, so the last frame lands exactly on targetPos.
			rt.anchoredPosition = Vector2.Lerp(startPos, targetPos, timer / transitionLength);
			if(timer >= transitionLength)
			{
				isTransitioning = false;
			}
		}
		else
		{
			// The Submit key is checked only after the box has finished sliding.
			if(GameFlow.GetBool("isNaming"))
			{
				if(Input.GetButtonUp("Submit"))
				{
					// With no target flag or an empty field, the box stays open.
					if(curFlag != "" && InputText.text != "")
					{
						GameFlow.SetFlag(curFlag, InputText.text.Trim ());
						StartTransition(dockedPosition);
						Cursor.lockState = CursorLockMode.Locked;
						GameFlow.SetFlag("isNaming", "false");
						EventSystem.current.SetSelectedGameObject(null);
					}
				}
			}
		
			// The button follows the field so that an empty name can't be submitted by a click.
			if(InputText.text == "")
			{
				SubmitButton.interactable = false;
			}
			else
			{
				SubmitButton.interactable = true;
			}
		}
	}

	void StartTransition(Vector2 end)
	{
		if(isTransitioning)
		{
			// Reversing mid-slide restarts with the remaining time already counted: if 0.3 s of a
			// 1 s slide had passed, timer becomes 0.7, so the new target is reached from the
			// current position in 0.3 s.
			timer = transitionLength - timer;
		}
		else
		{
			timer = 0;
		}
		startPos = rt.anchoredPosition;
		targetPos = end;
		isTransitioning = true;
	}

	public void DisplayMessage(string msg)
	{
		MessageText.text = msg;
		StartTransition(messagePosition);
		CancelInvoke("CloseAfterDelay");
		// With transitionLength 1 and no saved delay, the box docks after 1 + 2 = 3 seconds;
		// cancelling first restarts the countdown when messages come back to back.
		Invoke("CloseAfterDelay", transitionLength + PlayerPrefs.GetFloat("delay", 2));
	}

	public void DisplayInput(string msg, string flag)
	{
		MessageText.text = msg;
		InputText.text = "";
		curFlag = flag;
		SubmitButton.interactable = false;
		StartTransition(inputPosition);
		// An earlier message's pending close would dock the box while naming.
		CancelInvoke("CloseAfterDelay");
		GameFlow.SetFlag("isNaming", "true");
		Cursor.lockState = CursorLockMode.Confined;
		InputText.Select();
	}

	/// <summary>
	/// Runs the same submit path as the Submit key in Update, for the button's click.
	/// </summary>
	public void SubmitInput()
	{
		if(GameFlow.GetBool("isNaming"))
		{
			if(curFlag != "" && InputText.text != "")
			{
				GameFlow.SetFlag(curFlag, InputText.text.Trim ());
				StartTransition(dockedPosition);
				Cursor.lockState = CursorLockMode.Locked;
				GameFlow.SetFlag("isNaming", "false");
				EventSystem.current.SetSelectedGameObject(null);
			}
		}
	}

	public void Close()
	{
		StartTransition(dockedPosition);
		Cursor.lockState = CursorLockMode.Locked;
	}

	void CloseAfterDelay()
	{
		StartTransition(dockedPosition);
		// The settings panel keeps the cursor free until it closes.
		if(!GameFlow.GetBool("inSettings"))
			Cursor.lockState = CursorLockMode.Locked;
	}
}
