// Stand-in for Unity's physics: Physics, Rigidbody, Collider, SphereCollider, Collision, ContactPoint, RaycastHit, ConstantForce, PhysicMaterial (Unity cannot be had here).
using System;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	public class Rigidbody : Component {
		Vector3 vel = Vector3.zero, angVel = Vector3.zero;
		[NonSerialized] internal bool sleeping;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public int solverIterationCount = 6;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;

		public Vector3 velocity { get { return vel; } set { vel = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angVel; } set { angVel = value; sleeping = false; } }

		static Vector3 Change(Vector3 f, ForceMode mode, float mass) {
			switch (mode) {
			case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
			case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
			default: return f;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			// The change lands in velocity at once, whereas Unity applies added forces at the next
			// physics step.
			velocity = vel + Change(force, mode, mass);
		}

		public void AddForce(float x, float y, float z, ForceMode mode) {
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
			// Torque is scaled by mass here, whereas Unity divides it by the body's inertia
			// tensor.
			angularVelocity = angVel + Change(torque, mode, mass);
		}

		public void AddTorque(float x, float y, float z, ForceMode mode) {
			AddTorque(new Vector3(x, y, z), mode);
		}

		public void Sleep() {
			vel = angVel = Vector3.zero;
			sleeping = true;
		}

		public bool IsSleeping() {
			return sleeping;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;

		// the collider is taken as the sphere of its object's unit primitive (a SphereCollider's radius), scaled
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			// hitInfo is always left empty, unlike Unity, which fills in the point, normal and
			// distance of the hit.
			hitInfo = new RaycastHit();
			Vector3 s = transform.lossyScale;
			float r = UnitRadius() * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 toCentre = transform.position - ray.origin;
			float along = Vector3.Dot(toCentre, ray.direction);
			float miss = toCentre.sqrMagnitude - along * along;
			if (!enabled || miss > r * r) {
				return false;
			}
			float hit = along - (float)Math.Sqrt(r * r - miss);
			return hit >= 0f && hit <= distance;
		}

		protected virtual float UnitRadius() {
			return 0.5f;
		}
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;

		protected override float UnitRadius() {
			return radius;
		}
	}

	public class PhysicMaterial : Object {
	}

	public class ConstantForce : Behaviour {
		public Vector3 force = Vector3.zero;
		public Vector3 torque = Vector3.zero;
	}

	// filled by the host
	public class Collision {
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public struct RaycastHit {
	}
}
