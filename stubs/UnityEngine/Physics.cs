// Stand-in for the Unity engine: boxes aligned to the axes, rays, the character controller and the camera.
// No gravity and no rendering.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A box of the given size around its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		internal Vector3 min => transform.position - size * 0.5f;
		internal Vector3 max => transform.position + size * 0.5f;
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
	}

	public class CharacterController : Collider
	{
		// Moves level by speed x deltaTime; where that would enter another box it stays and reports the hit.
		public void SimpleMove(Vector3 speed)
		{
			Vector3 step = new Vector3(speed.x, 0, speed.z) * Time.deltaTime, lo = min + step, hi = max + step;
			Collider hit = FindObjectsOfType<Collider>(false)
				.FirstOrDefault(c => c != this && Enumerable.Range(0, 3).All(i => lo[i] < c.max[i] && c.min[i] < hi[i]));
			if (hit == null)
				transform.position += step;
			else
				foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
					b.Call("OnControllerColliderHit", new ControllerColliderHit { collider = hit });
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// The nearest box on the ray within maxDistance whose layer is in the mask; a box around the
		// origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			float nearest = maxDistance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>(false))
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float t1 = (c.min[i] - ray.origin[i]) / ray.direction[i], t2 = (c.max[i] - ray.origin[i]) / ray.direction[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near >= 0 && near <= far && near <= nearest)
				{
					nearest = near;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// From the camera through the screen point: straight along its facing at the screen centre.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float scale = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / (Screen.height / 2f);
			Vector3 through = new Vector3((pos.x - Screen.width / 2f) * scale, (pos.y - Screen.height / 2f) * scale, 1);
			return new Ray(transform.position, transform.rotation * through);
		}
	}
}
