// Stand-in for the Unity engine: rigid bodies that keep their state and move by their velocity
// (no gravity, no contacts), box and sphere colliders, collisions the host reports, and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float maxAngularVelocity = 7f;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if(mode == ForceMode.Acceleration)
			{
				velocity += force * Time.fixedDeltaTime;
			}
			else
			{
				velocity += force / mass;
			}
		}

		// The force is given in the body's own axes.
		public void AddRelativeForce(Vector3 force, ForceMode mode)
		{
			AddForce(transform.rotation * force, mode);
		}

		// One fixed step: every body that is not kinematic moves by its velocity and turns by its
		// angular velocity (radians per second, kept within maxAngularVelocity).
		internal static void FixedStepAll(float dt)
		{
			foreach(Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if(body.isKinematic)
				{
					continue;
				}
				if(body.angularVelocity.magnitude > body.maxAngularVelocity)
				{
					body.angularVelocity = body.angularVelocity.normalized * body.maxAngularVelocity;
				}
				body.transform.position += body.velocity * dt;
				float turn = body.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if(turn > 0f)
				{
					body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity) * body.transform.rotation;
				}
			}
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;

		// Distance along the unit direction to where the ray enters the collider; a ray starting
		// inside does not hit it.
		internal abstract bool Hit(Vector3 origin, Vector3 direction, out float distance);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override bool Hit(Vector3 origin, Vector3 direction, out float distance)
		{
			// In the box's own space the ray keeps its parameter, so the hit distance stays the world one.
			Vector3 o = transform.InverseTransformPoint(origin);
			Vector3 d = transform.InverseTransformPoint(origin + direction) - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0f;
			if(!Slab(o.x, d.x, size.x, ref near, ref far) || !Slab(o.y, d.y, size.y, ref near, ref far) || !Slab(o.z, d.z, size.z, ref near, ref far) || near < 0f)
			{
				return false;
			}
			distance = near;
			return true;
		}

		static bool Slab(float o, float d, float size, ref float near, ref float far)
		{
			float half = Math.Abs(size) * 0.5f;
			if(Math.Abs(d) < 1e-9f)
			{
				return Math.Abs(o) <= half;
			}
			float a = (-half - o) / d, b = (half - o) / d;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
			return near <= far;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override bool Hit(Vector3 origin, Vector3 direction, out float distance)
		{
			// The radius grows with the largest scale of the transform.
			Matrix4x4 m = transform.localToWorldMatrix;
			float scale = Math.Max(new Vector3(m.m00, m.m10, m.m20).magnitude, Math.Max(new Vector3(m.m01, m.m11, m.m21).magnitude, new Vector3(m.m02, m.m12, m.m22).magnitude));
			float r = radius * scale;
			Vector3 oc = origin - transform.position;
			float b = Vector3.Dot(oc, direction);
			float q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			distance = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
			return q > 0f && disc >= 0f && distance >= 0f;
		}
	}

	// What OnCollisionEnter receives; the host makes one for the collider that was hit and the
	// velocity of the two bodies relative to each other.
	public class Collision
	{
		public readonly Collider collider;
		public readonly Rigidbody rigidbody;
		public readonly Vector3 relativeVelocity;

		public Collision(Collider collider, Vector3 relativeVelocity = default(Vector3))
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
			// The body the collider belongs to: on its own object or on a parent.
			for(Transform t = collider.transform; t != null && rigidbody == null; t = t.parent)
			{
				rigidbody = t.GetComponent<Rigidbody>();
			}
		}

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		// Every enabled box and sphere collider on an active object that the ray enters within
		// distance, in no particular order.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			Vector3 d = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach(Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float t;
				if(c.enabled && c.Hit(origin, d, out t) && t <= distance)
				{
					hits.Add(new RaycastHit { collider = c });
				}
			}
			return hits.ToArray();
		}
	}

	public static class LayerMask
	{
		// Unity's built-in layers; the project defines no named layers of its own here.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}
	}
}
