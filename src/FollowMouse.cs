using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FollowMouse : MonoBehaviour {

	RectTransform rt;

	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// This assigns pixel coordinates directly, which matches world position only on a
		// screen-space overlay canvas.
		rt.position = Input.mousePosition;
	}
}
