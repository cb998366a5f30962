// Stand-in for the engine's physics (UnityEngine), plain: Rigidbody with velocity and gravity, box
// and sphere colliders as axis-aligned volumes, a falling body stopped on top of a solid collider,
// trigger and collision messages, and Physics.OverlapSphere. No rotation, friction or bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class PhysicMaterial : Object { public float dynamicFriction, staticFriction; }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Adds the force times fixedDeltaTime straight to velocity, with no mass and at once,
		/// where Unity's default force mode divides by the body's mass and applies it at the next
		/// physics step.
		/// </summary>
		public void AddForce(Vector3 f) { velocity += f * Time.fixedDeltaTime; }
		internal override void EngineAdded() { Physics.Track(this); }
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
	}

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;
		public PhysicMaterial material;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { Vector3 p = transform.position; return new Bounds { min = p, max = p }; } }
		internal bool Live { get { return isEnabled && !destroyed && gameObject.activeInHierarchy && !gameObject.transform.root.gameObject.isAsset; } }
		internal override void EngineAdded() { Physics.Track(this); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
				Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
				return new Bounds { min = c - h, max = c + h };
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds { min = c - Vector3.one * r, max = c + Vector3.one * r };
			}
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<Collider> colliders = new List<Collider>();
		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

		internal static void Track(Component c)
		{
			if (c is Rigidbody) bodies.Add((Rigidbody)c);
			if (c is Collider) colliders.Add((Collider)c);
		}
		internal static void Forget(Component c)
		{
			if (c is Rigidbody) bodies.Remove((Rigidbody)c);
			if (c is Collider) colliders.Remove((Collider)c);
		}

		static IEnumerable<Collider> BodyColliders(Rigidbody b)
		{
			return b.gameObject.GetComponentsInChildren<Collider>().Where(c => c.Live && c.attachedRigidbody == b);
		}

		/// <summary>One physics step: moves the bodies, lands them, sends the messages.</summary>
		internal static void Step(float dt)
		{
			var live = colliders.Where(c => c.Live).ToList();
			var newTriggers = new HashSet<(Collider, Collider)>();
			var newContacts = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody b in bodies.ToList())
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy || b.gameObject.transform.root.gameObject.isAsset) continue;
				var own = BodyColliders(b).ToList();
				if (!b.isKinematic)
				{
					if (b.useGravity) b.velocity += gravity * dt;
					b.transform.position += b.velocity * dt;
					// land on the top of a solid collider the body's solid colliders now overlap
					foreach (Collider mine in own.Where(c => !c.isTrigger))
					{
						Bounds mb = mine.bounds;
						foreach (Collider other in live)
						{
							if (other.isTrigger || own.Contains(other) || other.attachedRigidbody == b) continue;
							Bounds ob = other.bounds;
							if (!mb.Intersects(ob)) continue;
							// A body is only lifted up onto the other collider, and only while not
							// rising and with its bottom within max(0.5, twice this step's fall)
							// of the other's top; side overlaps are left as they are, where Unity
							// pushes bodies apart along the contact.
							if (b.velocity.y <= 0 && mb.min.y >= ob.max.y - Math.Max(0.5f, -b.velocity.y * dt * 2))
							{
								b.transform.position += new Vector3(0, ob.max.y - mb.min.y, 0);
								b.velocity = new Vector3(b.velocity.x, 0, b.velocity.z);
								mb = mine.bounds;
							}
							newContacts.Add((mine, other));
						}
					}
				}
				foreach (Collider mine in own)
				{
					Bounds mb = mine.bounds;
					foreach (Collider other in live)
					{
						if (own.Contains(other) || (!mine.isTrigger && !other.isTrigger)) continue;
						if (!mb.Intersects(other.bounds)) continue;
						if (other.attachedRigidbody != null && bodies.IndexOf(other.attachedRigidbody) < bodies.IndexOf(b)
							&& newTriggers.Contains((other, mine))) continue;
						newTriggers.Add((mine, other));
					}
				}
				if (b.isKinematic) continue;
				foreach (Collider mine in own.Where(c => !c.isTrigger))
					foreach (Collider other in live)
						if (!other.isTrigger && !own.Contains(other) && other.attachedRigidbody != b && Touching(mine.bounds, other.bounds))
							newContacts.Add((mine, other));
			}
			foreach (var p in newTriggers)
				if (!triggerPairs.Contains(p) && !triggerPairs.Contains((p.Item2, p.Item1))) Pair("OnTriggerEnter", p.Item1, p.Item2, false);
			// a pair whose collider was switched off, deactivated or destroyed is dropped without a message
			foreach (var p in triggerPairs)
				if (!newTriggers.Contains(p) && !newTriggers.Contains((p.Item2, p.Item1)) && p.Item1.Live && p.Item2.Live) Pair("OnTriggerExit", p.Item1, p.Item2, false);
			triggerPairs = newTriggers;
			foreach (var p in newContacts)
				Pair(contactPairs.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter", p.Item1, p.Item2, true);
			// Contacts that ended are dropped without OnCollisionExit, which Unity sends.
			contactPairs = newContacts;
		}

		static bool Touching(Bounds a, Bounds b)
		{
			a.min.y -= 0.01f;
			return a.Intersects(b);
		}

		static void Pair(string message, Collider a, Collider b, bool collision)
		{
			Send(message, a, b, collision);
			Send(message, b, a, collision);
		}

		static void Send(string message, Collider to, Collider other, bool collision)
		{
			if (to.destroyed || other.destroyed || !to.gameObject.activeInHierarchy) return;
			object arg = collision ? (object)new Collision { collider = other } : other;
			EngineHost.SendMessage(to.gameObject, message, arg);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject && !body.destroyed && body.gameObject.activeInHierarchy)
				EngineHost.SendMessage(body.gameObject, message, arg);
		}

		/// <summary>
		/// Tests each live collider's box against the cube around the sphere, so a point up to
		/// radius times √3 from the centre still counts, where Unity tests the sphere itself.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var sphere = new Bounds { min = position - Vector3.one * radius, max = position + Vector3.one * radius };
			return colliders.Where(c => c.Live && c.bounds.Intersects(sphere)).ToArray();
		}
	}
}
