// Stand-in for UnityEngine (Unity 4): rigidbodies, colliders, collisions and layers; state only, no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f;
		public bool isKinematic;

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return Vector3.zero;
			switch (mode)
			{
				case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		/// <summary>
		/// Velocity changes at once in this stub, unlike Unity, which applies the force during the
		/// next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }

		public void Sleep()
		{
			velocity = angularVelocity = Vector3.zero;
		}

		/// <summary>
		/// Empty in this stub, unlike Unity, which wakes a sleeping rigidbody here.
		/// </summary>
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World-space box around the collider's shape, from the transform.
		public virtual Bounds bounds { get { return Box(Vector3.zero, Vector3.one); } }

		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 h = Vector3.Scale(size, t.lossyScale) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
			Vector3 e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(t.TransformPoint(center), e * 2f);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		public override Bounds bounds { get { return Box(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds { get { return sharedMesh == null ? Box(Vector3.zero, Vector3.zero) : Box(sharedMesh.bounds.center, sharedMesh.bounds.size); } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	// What physics passes to OnCollisionEnter: the other collider and the contacts; the host may fill one in.
	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];

		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// Built-in layers, then the project's own in the order first asked for (as if set in the project's layer settings).
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			// A name not yet known gets a new layer here, unlike Unity, which returns -1 for any
			// name not set in the project's layer settings.
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}
}
