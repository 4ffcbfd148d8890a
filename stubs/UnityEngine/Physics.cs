// Stand-in for Unity's physics, with no simulation: sphere colliders, rays, overlaps, trigger stays; bodies and joints hold their values.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Every collider here acts as a sphere of this radius, which Unity's Collider base class does
	/// not have; Unity's box, capsule and mesh colliders have other shapes.
	/// </summary>
	public class Collider : Component
	{
		public float radius = 0.5f;
		public Vector3 center;
		public bool isTrigger;
		internal Vector3 world_center => transform.TransformPoint(center);
		internal float world_radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		static Collider[] active => player_loop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToArray();

		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float max_distance)
		{
			hit = default;
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			float best = max_distance;
			foreach (Collider c in active)
			{
				Vector3 oc = origin - c.world_center;
				float r = c.world_radius, b = Vector3.Dot(oc, d), inside = Vector3.Dot(oc, oc) - r * r, disc = b * b - inside;
				if (inside <= 0 || disc < 0) continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0 || t > best) continue;
				best = t;
				hit.collider = c;
				hit.point = origin + d * t;
				hit.normal = (hit.point - c.world_center).normalized;
			}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			active.Where(c => Vector3.Distance(c.world_center, position) < c.world_radius + radius).ToArray();

		// Each physics step: OnTriggerStay(other) on a trigger's object for each collider of another object that it overlaps.
		internal static void trigger_stays()
		{
			// Unlike Unity, this needs no Rigidbody on either side, skips colliders under the same
			// root, sends only to the trigger's object and never sends OnTriggerEnter or
			// OnTriggerExit.
			Collider[] all = active;
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (Collider other in all)
					if (other.transform.root != trigger.transform.root && !trigger.destroyed
						&& Vector3.Distance(other.world_center, trigger.world_center) < other.world_radius + trigger.world_radius)
						player_loop.send(trigger.gameObject, "OnTriggerStay", other, true, SendMessageOptions.DontRequireReceiver, false);
		}
	}

	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public struct JointDrive { public float positionSpring, positionDamper, maximumForce; }
	public struct SoftJointLimit { public float limit, bounciness, contactDistance; }
	public struct SoftJointLimitSpring { public float spring, damper; }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;
		public float maxAngularVelocity = 7f;
		public Vector3 centerOfMass;
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// Sets the rotation at once here; Unity applies MoveRotation during the next physics step.
		/// </summary>
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
		public void WakeUp() { }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis, connectedAnchor;
		public bool enableCollision;
	}
	public class HingeJoint : Joint { }
	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
		public SoftJointLimitSpring angularXLimitSpring, angularYZLimitSpring;
		public SoftJointLimit lowAngularXLimit, highAngularXLimit, linearLimit;
		public JointDrive angularXDrive, xDrive;
		public Vector3 targetPosition, targetAngularVelocity;
		public Quaternion targetRotation = Quaternion.identity;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		float scale => (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height / 2f);
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position,
			transform.rotation * new Vector3((p.x - Screen.width / 2f) * scale, (p.y - Screen.height / 2f) * scale, 1f));
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			return new Vector3(l.x / l.z / scale + Screen.width / 2f, l.y / l.z / scale + Screen.height / 2f, l.z);
		}
	}
}
