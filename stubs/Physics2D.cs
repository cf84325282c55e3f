/*
 * Stand-in for the Unity engine's 2D physics, handing the simulation to Aether.Physics2D (a port
 * of Box2D, the engine's own). Before each step the bodies and colliders follow their objects;
 * after it the objects follow their bodies and OnCollisionEnter2D goes out for new contacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Impulse
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1;
		private bool _freezeRotation;
		internal Body _body;
		internal Vector3 _lastPosition;
		internal float _lastAngle;

		public bool freezeRotation
		{
			get { return _freezeRotation; }
			set
			{
				_freezeRotation = value;
				if (_body != null)
					_body.FixedRotation = value;
			}
		}

		/// <summary>An impulse changes the velocity by force / mass at once.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			Physics2D.Sync();
			if (_body == null)
				return;
			// The mode is ignored, so every call is an impulse that changes the velocity at once;
			// in Unity, ForceMode2D.Force would instead spread the push over the physics step.
			_body.ApplyLinearImpulse(new AVector2(force.x, force.y));
		}

		internal override Component Copy()
		{
			var copy = (Rigidbody2D)base.Copy();
			copy._body = null;
			return copy;
		}
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		internal Fixture _fixture;
		internal Body _static;
		internal (Vector3 position, float angle, Vector2 size) _shape;

		internal override Component Copy()
		{
			var copy = (BoxCollider2D)base.Copy();
			copy._fixture = null;
			copy._static = null;
			return copy;
		}
	}

	public class Collision2D
	{
		internal Collision2D(GameObject other)
		{
			gameObject = other;
		}

		/// <summary>The other side's body object where it has a body, else its collider's object.</summary>
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public static class Physics2D
	{
		private static World s_world;
		private static readonly HashSet<(int, int)> s_ignored = new HashSet<(int, int)>();
		private static readonly List<Contact> s_begun = new List<Contact>();
		private static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
		private static readonly List<BoxCollider2D> s_colliders = new List<BoxCollider2D>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
			{
				s_ignored.Add((layer1, layer2));
				s_ignored.Add((layer2, layer1));
			}
			else
			{
				s_ignored.Remove((layer1, layer2));
				s_ignored.Remove((layer2, layer1));
			}
		}

		internal static void Clear()
		{
			s_world = null;
			s_ignored.Clear();
			s_begun.Clear();
			s_bodies.Clear();
			s_colliders.Clear();
		}

		private static World World
		{
			get
			{
				if (s_world == null)
				{
					s_world = new World(new AVector2(0, -9.81f));
					s_world.ContactManager.ContactFilter = (a, b) => !s_ignored.Contains((Owner(a).layer, Owner(b).layer));
					s_world.ContactManager.BeginContact = contact =>
					{
						s_begun.Add(contact);
						return true;
					};
				}
				return s_world;
			}
		}

		private static GameObject Owner(Fixture fixture)
		{
			return ((BoxCollider2D)fixture.Tag).gameObject;
		}

		internal static void Step()
		{
			Sync();
			// The world steps by the frame's Time.deltaTime, once per call, whereas Unity by
			// default simulates 2D physics in FixedUpdate on the fixed time step.
			World.Step(Time.deltaTime);
			foreach (Rigidbody2D rb in s_bodies)
			{
				rb.transform.position = new Vector3(rb._body.Position.X, rb._body.Position.Y, rb.transform.position.z);
				rb.transform.rotation = Quaternion.Euler(0, 0, rb._body.Rotation * Mathf.Rad2Deg);
				rb._lastPosition = rb.transform.position;
				rb._lastAngle = rb.transform.Angle;
			}
			// Only new contacts are reported, as OnCollisionEnter2D; unlike Unity, no
			// OnCollisionStay2D or OnCollisionExit2D is ever sent, and no collider here can be a
			// trigger.
			List<Contact> begun = s_begun.ToList();
			s_begun.Clear();
			foreach (Contact contact in begun)
			{
				var a = (BoxCollider2D)contact.FixtureA.Tag;
				var b = (BoxCollider2D)contact.FixtureB.Tag;
				Report(a, contact.FixtureA.Body, b, contact.FixtureB.Body);
				Report(b, contact.FixtureB.Body, a, contact.FixtureA.Body);
			}
		}

		// OnCollisionEnter2D to the scripts on the collider's object, and on its body's where that differs.
		private static void Report(BoxCollider2D self, Body selfBody, BoxCollider2D other, Body otherBody)
		{
			if (self._destroyed || other._destroyed)
				return;
			var otherRb = otherBody.Tag as Rigidbody2D;
			var collision = new Collision2D(otherRb != null ? otherRb.gameObject : other.gameObject);
			var selfRb = selfBody.Tag as Rigidbody2D;
			self.gameObject.SendMessage("OnCollisionEnter2D", collision);
			if (selfRb != null && selfRb.gameObject != self.gameObject)
				selfRb.gameObject.SendMessage("OnCollisionEnter2D", collision);
		}

		/// <summary>Bodies and colliders follow their objects: made, moved, attached or removed.</summary>
		internal static void Sync()
		{
			List<Component> live = Host.s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components).ToList();
			foreach (Rigidbody2D rb in s_bodies.Except(live).ToList())
			{
				foreach (BoxCollider2D c in s_colliders.Where(c => c._fixture != null && c._fixture.Body == rb._body))
					c._fixture = null;
				World.Remove(rb._body);
				rb._body = null;
				s_bodies.Remove(rb);
			}
			foreach (Rigidbody2D rb in live.OfType<Rigidbody2D>())
			{
				Vector3 p = rb.transform.position;
				float angle = rb.transform.Angle;
				if (rb._body == null)
				{
					rb._body = World.CreateBody(new AVector2(p.x, p.y), angle * Mathf.Deg2Rad, BodyType.Dynamic);
					rb._body.Tag = rb;
					rb._body.FixedRotation = rb.freezeRotation;
					s_bodies.Add(rb);
				}
				else if ((p - rb._lastPosition).magnitude > 1e-5f || Math.Abs(angle - rb._lastAngle) > 1e-4f)
				{
					rb._body.SetTransform(new AVector2(p.x, p.y), angle * Mathf.Deg2Rad);
				}
				rb._lastPosition = p;
				rb._lastAngle = angle;
			}
			List<BoxCollider2D> colliders = live.OfType<BoxCollider2D>().Where(c => c.enabled).ToList();
			foreach (BoxCollider2D c in s_colliders.Except(colliders).ToList())
				Detach(c);
			foreach (BoxCollider2D c in colliders)
				Attach(c);
			// The scripts' mass stands; the shapes only give the centre and the spread of the inertia.
			foreach (Rigidbody2D rb in s_bodies)
				if (Math.Abs(rb._body.Mass - rb.mass) > 1e-6f)
				{
					float inertia = rb._body.Inertia * rb.mass / rb._body.Mass;
					rb._body.Mass = rb.mass;
					if (inertia > 0)
						rb._body.Inertia = inertia;
				}
		}

		// A collider belongs to the body on its object, else to the nearest among its ancestors, else to a static body of its own.
		private static void Attach(BoxCollider2D c)
		{
			Transform t = c.transform;
			Rigidbody2D rb = null;
			for (Transform s = t; s != null && rb == null; s = s._parent)
				rb = s.GetComponent<Rigidbody2D>();
			Body body;
			Vector3 position = Vector3.zero;
			float angle = 0;
			if (rb != null)
			{
				if (c._static != null)
					Detach(c);
				body = rb._body;
				angle = t.Angle - rb.transform.Angle;
				position = Transform.Turn(t.position - rb.transform.position, -rb.transform.Angle);
			}
			else
			{
				if (c._static == null)
				{
					Detach(c);
					c._static = World.CreateBody(new AVector2(t.position.x, t.position.y), t.Angle * Mathf.Deg2Rad, BodyType.Static);
				}
				else if (c._static.Position.X != t.position.x || c._static.Position.Y != t.position.y)
				{
					c._static.SetTransform(new AVector2(t.position.x, t.position.y), t.Angle * Mathf.Deg2Rad);
				}
				body = c._static;
			}
			var shape = (position, angle, c.size);
			if (c._fixture != null && c._fixture.Body == body && Close(shape, c._shape))
				return;
			if (c._fixture != null)
				c._fixture.Body.Remove(c._fixture);
			Vertices box = PolygonTools.CreateRectangle(c.size.x / 2, c.size.y / 2, new AVector2(position.x, position.y), angle * Mathf.Deg2Rad);
			c._fixture = body.CreatePolygon(box, 1);
			c._fixture.Tag = c;
			c._fixture.Friction = 0.4f;
			c._shape = shape;
			if (!s_colliders.Contains(c))
				s_colliders.Add(c);
		}

		private static bool Close((Vector3 position, float angle, Vector2 size) a, (Vector3 position, float angle, Vector2 size) b)
		{
			return (a.position - b.position).magnitude < 1e-4f && Math.Abs(a.angle - b.angle) < 1e-3f && (a.size - b.size).magnitude < 1e-6f;
		}

		private static void Detach(BoxCollider2D c)
		{
			if (c._fixture != null && c._fixture.Body != null)
				c._fixture.Body.Remove(c._fixture);
			if (c._static != null)
				World.Remove(c._static);
			c._fixture = null;
			c._static = null;
			s_colliders.Remove(c);
		}
	}
}
