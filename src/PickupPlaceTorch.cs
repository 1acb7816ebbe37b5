using UnityEngine;
using UnityEngine.UI;

//This script should be used only on the main camera
[RequireComponent(typeof(Camera))]
public class PickupPlaceTorch : MonoBehaviour 
{
	public GameObject HeldTorch;
	public LayerMask layer;
	private Camera cam;

	// The Cursor Info and Image, displayed in the corner
	public Text CursorInfo;
	public Image CursorImage;
	public Sprite defaultCursor, handCursor;

	void Start(){
		cam = GetComponent<Camera>();
	}

	private void  FixedUpdate(){

		// MAKE SURE we don't hook into all this if we are naming a thing
		if (GameFlow.GetBool("isNaming")){

			// Set cursor
			if (CursorImage.sprite != defaultCursor){
				CursorImage.sprite = defaultCursor;
			}
			CursorInfo.text = "";
			return;
		}

		if (GameFlow.GetBool("inSettings")){

			// Set cursor
			if (CursorImage.sprite != defaultCursor){
				CursorImage.sprite = defaultCursor;
			}
			CursorInfo.text = "";
			return;
		}

		// Get the ray from the mouse position
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		// Get when the ray hits something
		if (Physics.Raycast(ray, out hit, 1, layer.value)){

			// Check if we hit the barrier
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Barrier")){

				// Set cursor
				if (CursorImage.sprite != defaultCursor){
					CursorImage.sprite = defaultCursor;
				}
				CursorInfo.text = "";
				return;
			}



			// Set cursor
			if (CursorImage.sprite != handCursor && hit.collider.tag != "Blocking"){
				CursorImage.sprite = handCursor;
			}


			// Check if we hit a torch
			if (hit.collider.tag == "Torch") {

				if (CursorInfo.text != "torch"){
					CursorInfo.text = "torch";
				}
				return;
			}


			// Check if we hit a sconce
			if (hit.collider.tag == "Sconce") {

				if (CursorInfo.text != "sconce"){
					CursorInfo.text = "sconce";
				}
				return;
			}


			if (hit.collider.tag == "PlacedTorch"){

				// Placed torches are named by a flag keyed on the parent holder's name, the same
				// key passed to DisplayInput when the torch is placed; an empty flag means it has
				// no name yet.
				string properName = GameFlow.GetFlag(hit.collider.transform.parent.gameObject.name);
				if (properName == ""){
					properName = "torch";
				}

				if (CursorInfo.text != properName){
					CursorInfo.text = properName;
				}
				return;
			}

			// Set cursor
			if (CursorImage.sprite != defaultCursor){
				CursorImage.sprite = defaultCursor;
			}
			CursorInfo.text = "";



		// Set cursor
		} else {
			if (CursorImage.sprite != defaultCursor){
				CursorImage.sprite = defaultCursor;
			}
			CursorInfo.text = "";
		}
	}


	/// <summary>
	/// Clicks are read here, not in FixedUpdate, because GetButtonUp is true for only one frame and
	/// a physics step could miss it.
	/// </summary>
	void Update () 
	{
		// MAKE SURE we don't hook into all this if we are naming a thing
		if (GameFlow.GetBool("isNaming")){
			return;
		}

		if (GameFlow.GetBool("inSettings")){
			return;
		}

		if (Input.GetButtonUp("Click"))
		{
			// Get the ray from the mouse position
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			// Get when the ray hits something
			if (Physics.Raycast (ray, out hit, 1, layer.value)) 
			{
				// Check if we hit a torch
				if (hit.collider.tag == "Torch") {

					if(HeldTorch.activeSelf){
						GameFlow.DisplayMessage("The torch you hold is already quite weighty.");
					}
					else{
						// The player carries at most one torch; the picked-up one is hidden, not
						// destroyed.
						HeldTorch.SetActive(true);
						hit.collider.gameObject.SetActive(false);
					}

				}

				// Check if we hit a sconce
				else if (hit.collider.tag == "Sconce") {

					// Order matters: hide the held torch, light the holder's own torch, then ask
					// for the name under the holder's key.
					if(HeldTorch.activeSelf){
						// Hides the torch
						HeldTorch.SetActive (false);

						// Activates whatever torch might be in this sconce
						hit.collider.transform.parent.gameObject.SendMessage("ActiveTorch");

						// Triggers entering the new name
						GameFlow.DisplayInput ("This torch bears a name. What is it?", hit.collider.transform.parent.gameObject.name);




					}

					else{
						GameFlow.DisplayMessage("A torch could help eat away the darkness.");
					}

				}

				// Check if we hit a placed torch
				else if (hit.collider.tag == "PlacedTorch"){
					if(HeldTorch.activeSelf){
						// Unnamed torches read as "that" in messages.
						string properName = GameFlow.GetFlag(hit.collider.transform.parent.gameObject.name);
						if (properName == ""){
							properName = "that";
						}
						GameFlow.DisplayMessage(string.Format("You cannot replace {0}.", properName));
					}
					else{
						string properName = GameFlow.GetFlag(hit.collider.transform.parent.gameObject.name);
						if (properName == ""){
							properName = "that";
						}
						GameFlow.DisplayMessage(string.Format("This is as far as {0} can take you.",properName));
					}
				}
			}
		}

	}
}
