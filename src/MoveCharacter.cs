/*
 * Moves a first-person character: mouse X turns the body, mouse Y pitches camObject within limits,
 * and axis input drives the CharacterController horizontally. All input is ignored while naming or
 * in settings. Hitting a Barrier-layer collider shows a message if it is untagged, or, if it is
 * tagged End, ends the game and loads Credits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterController))]
public class MoveCharacter : MonoBehaviour
{

	CharacterController c;

	void Awake()
	{
		c = GetComponent<CharacterController>();
	}

	public float moveSpeed = 10f;

	public GameObject camObject;
	public float lookSpeed = 6f;

	// Update is called once per frame
	void Update()
	{
		if (GameFlow.GetBool ("isNaming"))
			return;

		if(GameFlow.GetBool("inSettings"))
			return;

		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");

		float mX = Input.GetAxis("Mouse X");
		float mY = Input.GetAxis("Mouse Y");

		transform.Rotate(Vector3.up, mX * lookSpeed);

		Quaternion before = camObject.transform.localRotation;
		// eulerAngles.x runs from 0 to 360, so looking up reads near 360. The checks clamp pitch
		// to 60 when going down and to 300 when going up, which is a range of ±60 degrees; for
		// example, 58 + 5 = 63 becomes 60.
		float newY = before.eulerAngles.x + (-mY * lookSpeed);
		if (newY > 60f && newY < 180f) newY = 60f;
		if (newY < 300f && newY > 80f) newY = 300f;
		if (newY < -60f) newY = -60f;
		camObject.transform.localRotation = Quaternion.Euler(newY, 0, 0);

		Vector3 move = transform.forward * vertical * moveSpeed;
		move += transform.right * horizontal * moveSpeed;
		move.y = 0;

		if(c != null)
		{
			c.SimpleMove(move);
		}
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Barrier"))
		{
			if(hit.collider.gameObject.tag == "Untagged")
			{
				GameFlow.DisplayMessage("It's too dark to go on.");
			}
			else if(hit.collider.gameObject.tag == "End")
			{
				// The flag is set before DestroyPlayer so that the Credits scene can read it from
				// the static dictionary.
				GameFlow.SetFlag("endTriggered", "true");
				GameFlow.DestroyPlayer();
				SceneManager.LoadScene("Credits");
			}
		}
	}
}
