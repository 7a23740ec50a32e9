// Stand-in for UnityEngine's physics and camera: box colliders (the transform's box, sized by its
// scale), Raycast and OverlapSphere against them, Rigidbody and WheelCollider state, Collision
// data the host sends, Camera with ScreenPointToRay. No dynamics: the frame loop only moves
// non-kinematic bodies by their velocity; the host plays the physics engine's events. Stand-in-only:
// WheelCollider.rpm and sidewaysSlip are set by the host, Collision is built by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		static float Axis (Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		// Ray against the unit box in the collider's local space; a ray from inside misses.
		internal bool Intersect (Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 o = transform.InverseTransformPoint (origin);
			Vector3 e = transform.InverseTransformPoint (origin + direction) - o;
			float tMin = 0, tMax = maxDistance;
			Vector3 localNormal = Vector3.zero;
			distance = 0;
			normal = Vector3.zero;
			if (Math.Abs (o.x) <= 0.5f && Math.Abs (o.y) <= 0.5f && Math.Abs (o.z) <= 0.5f) return false;
			for (int i = 0; i < 3; i++) {
				float oi = Axis (o, i), ei = Axis (e, i);
				if (Math.Abs (ei) < 1e-9f) {
					if (Math.Abs (oi) > 0.5f) return false;
					continue;
				}
				float t1 = (-0.5f - oi) / ei, t2 = (0.5f - oi) / ei;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tMin) {
					tMin = t1;
					localNormal = new Vector3 (i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0) * (ei > 0 ? -1 : 1);
				}
				tMax = Math.Min (tMax, t2);
				if (tMin > tMax) return false;
			}
			distance = tMin;
			normal = transform.rotation * localNormal;
			return true;
		}

		internal float DistanceTo (Vector3 point)
		{
			Vector3 o = transform.InverseTransformPoint (point);
			Vector3 closest = new Vector3 (Math.Clamp (o.x, -0.5f, 0.5f), Math.Clamp (o.y, -0.5f, 0.5f), Math.Clamp (o.z, -0.5f, 0.5f));
			return Vector3.Distance (transform.TransformPoint (closest), point);
		}
	}

	public struct WheelFrictionCurve
	{
		public float stiffness { get; set; }
	}

	public struct WheelHit
	{
		public float sidewaysSlip { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class WheelCollider : Collider
	{
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public float rpm { get; set; }
		public float sidewaysSlip { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { stiffness = 1 };

		public bool GetGroundHit (out WheelHit hit)
		{
			bool grounded = Physics.Cast (transform.position, Vector3.down, suspensionDistance + radius, ~0, out RaycastHit ground, out Vector3 normal);
			hit = grounded ? new WheelHit { sidewaysSlip = sidewaysSlip, normal = normal } : default (WheelHit);
			return grounded;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		bool kinematic;

		// As in the physics engine, a body made kinematic loses its velocities.
		public bool isKinematic
		{
			get { return kinematic; }
			set { if (value) velocity = angularVelocity = Vector3.zero; kinematic = value; }
		}
		public Vector3 centerOfMass { get; set; }
		const float mass = 1;

		static Vector3 Change (Vector3 amount, ForceMode mode)
		{
			// Every mode but VelocityChange is scaled by the fixed step over a mass of one, and
			// torque ignores any inertia. Unity adds Impulse without the time step and turns
			// torque through the body's inertia tensor.
			return mode == ForceMode.VelocityChange ? amount : amount * Time.fixedDeltaTime / mass;
		}

		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change (force, mode); }

		public void AddTorque (Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change (torque, mode); }
	}

	public class Collision
	{
		public Collision (Collider collider, Vector3 relativeVelocity, Vector3 impactForceSum)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
			this.impactForceSum = impactForceSum;
		}

		public Collider collider { get; }
		// The velocity of the body that gets the message less that of the other body.
		public Vector3 relativeVelocity { get; }
		public Vector3 impactForceSum { get; }
		// As in Unity: the transform of the Rigidbody the collider belongs to (on it or a parent),
		// else the collider's own.
		public Transform transform
		{
			get
			{
				for (Transform t = collider.transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody> () != null) return t;
				return collider.transform;
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get; internal set; }
	}

	public struct Ray
	{
		Vector3 dir;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			dir = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int (LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask (int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider> Colliders ()
		{
			return Engine.Live ().SelectMany (g => g.GetComponents<Collider> ()).Where (c => c.enabled);
		}

		internal static bool Cast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit, out Vector3 normal)
		{
			hit = default (RaycastHit);
			normal = Vector3.zero;
			direction = direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders ()) {
				if (c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.Intersect (origin, direction, maxDistance, out float d, out Vector3 n)) continue;
				maxDistance = d;
				normal = n;
				hit = new RaycastHit { point = origin + direction * d, distance = d, transform = c.transform };
				found = true;
			}
			return found;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast (origin, direction, maxDistance, layerMask, out hitInfo, out Vector3 normal);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast (ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast (ray.origin, ray.direction, maxDistance, layerMask, out hitInfo, out Vector3 normal);
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius)
		{
			return Colliders ().Where (c => c.DistanceTo (position) <= radius).ToArray ();
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public float orthographicSize { get; set; } = 5;
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			// This is the first live object tagged MainCamera that has a Camera, whether that
			// camera is enabled or not. Unity gives only an enabled camera.
			get { return Engine.Live ().Where (g => g.tag == "MainCamera").Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null); }
		}

		// A perspective ray from the camera through the screen point.
		public Ray ScreenPointToRay (Vector3 position)
		{
			// The ray starts at the camera's own position, uses the whole screen's size and
			// ignores orthographicSize. Unity starts a perspective ray on the near clip plane and
			// casts parallel rays for an orthographic camera.
			float h = (float)Math.Tan (fieldOfView * Math.PI / 360);
			float w = h * Screen.width / Screen.height;
			Vector3 local = new Vector3 ((2 * position.x / Screen.width - 1) * w, (2 * position.y / Screen.height - 1) * h, 1);
			return new Ray (transform.position, transform.rotation * local);
		}
	}
}
