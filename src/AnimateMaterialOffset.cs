using UnityEngine;

/// <summary>
/// Reading material makes a per-renderer copy, so other meshes sharing the asset do not scroll.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class AnimateMaterialOffset : MonoBehaviour
{
	public float xSpeed = 0.01f; // the speed x movement
	public float ySpeed = 0.01f; // the speed y movement

	private MeshRenderer mr;
	private Material m; // the new material to give to the mesh renderer

	void Start()
	{
		mr = GetComponent<MeshRenderer>();
		m = mr.material; // make the mesh renderer independent from the mesh
	}

	void Update()
	{
		// continuously update the texture offset
		Vector2 offset = m.GetTextureOffset("_MainTex");
		// At 0.01 per second, a full texture repeat takes 100 seconds.
		offset.x += xSpeed * Time.deltaTime;
		offset.y += ySpeed * Time.deltaTime;
		m.SetTextureOffset("_MainTex", offset);
		//update the material of the mesh renderer
		mr.material = m;
	}
}
