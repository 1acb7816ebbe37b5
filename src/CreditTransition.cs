/*
 * Scrolls the credits panel upward each frame and returns to the Title scene five seconds after it
 * reaches its end, or at once when Click is released. On Start, if GameFlow's endTriggered flag is
 * true, an ending passage listing the values of flags torch2 through torch9 is placed before the
 * existing credits text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class CreditTransition : MonoBehaviour
{

	public Text CreditsText;
	public float transitionSpeed = 0.5f;

	float timer;
	bool finished = false;
	public Vector2 startPos;
	public Vector2 targetPos;
	RectTransform rt;

	void Start()
	{
		Cursor.lockState = CursorLockMode.Confined;

		rt = GetComponent<RectTransform>();
		if(GameFlow.GetBool("endTriggered"))
		{
			// Splitting on newlines lets the ending lines go in at fixed indexes 0 to 22, ahead of
			// the original credits, before everything is joined back together.
			List<string> credits = new List<string>(CreditsText.text.Split('\n'));
			credits.Insert(0, "Before you stands the great outside world, beyond imagination.");
			credits.Insert(1, "");
			credits.Insert(2, "You've done it. You've made it out of the cave. You made it out of your darkness.");
			credits.Insert(3, "");
			credits.Insert(4, "It started with your light, your very own, but your needed other lights to make it here.");
			credits.Insert(5, "");
			credits.Insert(6, "The torches that helped you along the way:");
			credits.Insert(7, "");
			// GetFlag returns an empty string for an unset flag, so a torch that was never set
			// appears as a blank line.
			credits.Insert(8, GameFlow.GetFlag("torch2"));
			credits.Insert(9, GameFlow.GetFlag("torch3"));
			credits.Insert(10, GameFlow.GetFlag("torch4"));
			credits.Insert(11, GameFlow.GetFlag("torch5"));
			credits.Insert(12, GameFlow.GetFlag("torch6"));
			credits.Insert(13, GameFlow.GetFlag("torch7"));
			credits.Insert(14, GameFlow.GetFlag("torch8"));
			credits.Insert(15, GameFlow.GetFlag("torch9"));
			credits.Insert(16, "");
			credits.Insert(17, "May their light forevery help you in your darkest times.");
			credits.Insert(18, "");
			credits.Insert(19, "");
			credits.Insert(20, "");
			credits.Insert(21, "");
			credits.Insert(22, "");
			CreditsText.text = string.Join("\n", credits);
		}
	}

	void Update()
	{
		if(!finished)
		{
			rt.anchoredPosition += new Vector2(0, Time.deltaTime * transitionSpeed);

			// Scrolling stops once the text's preferred height, minus the panel's height, plus
			// targetPos.y is reached; for example, a height of 2000, a panel of 500 and a target
			// of 0 stop at y 1500.
			if(rt.anchoredPosition.y >= (CreditsText.preferredHeight - rt.sizeDelta.y + targetPos.y))
			{
				// Setting finished stops the scroll and means the delayed ToTitle is scheduled
				// only once.
				finished = true;
				Invoke ("ToTitle", 5);
			}
		}

		if(Input.GetButtonUp("Click"))
		{
			ToTitle();
		}
	}

	void ToTitle()
	{
		SceneManager.LoadScene("Title");
	}
}
