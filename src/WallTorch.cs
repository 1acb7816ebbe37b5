/*
 * Lights a torch object, then turns off every DeactivateWith object before turning on every
 * ActivateWith object.
 */
using UnityEngine;

public class WallTorch : MonoBehaviour {

	public void ActiveTorch()
	{
		Torch.SetActive(true);

		foreach (GameObject g in DeactivateWith) {
			g.SetActive(false);
		}

		foreach (GameObject g in ActivateWith) {
			g.SetActive(true);
		}
	}

	public GameObject Torch;
	public GameObject[] ActivateWith;
	public GameObject[] DeactivateWith;
}
