// Stand-in for the Unity engine: 2D bodies and box colliders, moved and checked once a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Moves only by its velocity, with no gravity and no blocking, unlike Unity, where a dynamic
	/// body falls and solid colliders stop each other.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	// A box of the given size around its transform's position.
	public class Collider2D : Component {
		/// <summary>
		/// Every collider here, PolygonCollider2D too, is an unrotated box; Unity's Collider2D has
		/// no size of its own.
		/// </summary>
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;

		public Bounds bounds {
			get { return new Bounds { center = transform.position, size = new Vector3(size.x, size.y) }; }
		}
	}

	public class PolygonCollider2D : Collider2D {
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 size;
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step() {
			foreach (Rigidbody2D body in GameObject.All<Rigidbody2D>())
				body.transform.position += new Vector3(body.velocity.x, body.velocity.y) * Time.deltaTime;
			List<Collider2D> colliders = GameObject.All<Collider2D>().ToList();
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject != b.gameObject && (a.rigidbody2D != null || b.rigidbody2D != null) && Overlap(a.bounds, b.bounds)) {
						touching.Add((a, b));
						Touch(a, b, !_touching.Contains((a, b)));
					}
				}
			_touching = touching;
		}

		static bool Overlap(Bounds a, Bounds b) {
			return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x && Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;
		}

		static void Touch(Collider2D a, Collider2D b, bool first) {
			if (!a.isTrigger && !b.isTrigger) {
				if (first) {
					a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
					b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
				}
				return;
			}
			if (first) {
				a.gameObject.SendMessage("OnTriggerEnter2D", b);
				b.gameObject.SendMessage("OnTriggerEnter2D", a);
			}
			a.gameObject.SendMessage("OnTriggerStay2D", b);
			b.gameObject.SendMessage("OnTriggerStay2D", a);
		}
	}
}
