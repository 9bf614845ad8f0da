// Stand-in for Unity's 2D physics: circle and box colliders, kinematic bodies and contacts, with no forces.
using System;

namespace UnityEngine {
	public abstract class Collider2D : Behaviour {
		internal Rigidbody2D Body {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal static bool Overlap(Collider2D a, Collider2D b) {
			if (a is CircleCollider2D ca && b is CircleCollider2D cb) {
				return (ca.transform.position - cb.transform.position).magnitude < ca.WorldRadius + cb.WorldRadius;
			}
			// Two boxes are compared as axis-aligned here, ignoring their rotation, which Unity's
			// BoxCollider2D takes into account.
			if (a is BoxCollider2D ba && b is BoxCollider2D bb) {
				Vector3 d = ba.transform.position - bb.transform.position;
				Vector2 ea = ba.Extents, eb = bb.Extents;
				return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.y) < ea.y + eb.y;
			}
			var circle = (CircleCollider2D)(a is CircleCollider2D ? a : b);
			var box = (BoxCollider2D)(a is BoxCollider2D ? a : b);
			// The circle's centre in the box's frame, without scale, closest point clamped to the box.
			Vector3 local = circle.transform.position - box.transform.position;
			double r = -box.transform.worldAngle * Math.PI / 180.0;
			float lx = (float)(local.x * Math.Cos(r) - local.y * Math.Sin(r)), ly = (float)(local.x * Math.Sin(r) + local.y * Math.Cos(r));
			Vector2 e = box.Extents;
			float dx = lx - Math.Max(-e.x, Math.Min(e.x, lx)), dy = ly - Math.Max(-e.y, Math.Min(e.y, ly));
			return dx * dx + dy * dy < circle.WorldRadius * circle.WorldRadius;
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		internal Vector2 Extents { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
	}

	public class Rigidbody2D : Component {
		internal Vector2? target;
		public Vector2 velocity;
		public float angularVelocity;
		public Vector2 position { get { return transform.position; } }
		/// Applied at the next physics step.
		public void MovePosition(Vector2 position) { target = position; }
	}

	public struct ContactPoint2D {
		public Vector2 normal;
	}

	public class Collision2D {
		public Transform transform { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }
		internal Collision2D(Transform other, Vector3 normal) {
			transform = other;
			contacts = new[] { new ContactPoint2D { normal = normal } };
		}
	}
}
