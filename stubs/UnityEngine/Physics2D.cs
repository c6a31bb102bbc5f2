// Stand-in for the Unity engine's 2D physics: Rigidbody2D, Collider2D, BoxCollider2D, Collision2D, RaycastHit2D
// and the Physics2D queries. There is no simulation: bodies keep what is set and nothing moves by itself.
// Queries answer from the live boxes of the enabled BoxCollider2D components on active scene objects
// (axis-aligned: the transform's position plus the offset, the size, both times the localScale; rotation ignored).
// Contacts (OnCollisionEnter2D, OnTriggerEnter2D...) are sent by the host, with a Collision2D or the Collider2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;

		/// <summary>A force over one fixed step (mass 1): the velocity changes by force * Time.fixedDeltaTime.</summary>
		public void AddForce(Vector2 force)
		{
			velocity += force * Time.fixedDeltaTime;
		}

		// Nothing is simulated, so there is nothing to put to sleep or wake.
		public void Sleep() { }
		public void WakeUp() { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		/// <summary>The world box (min, max) of this collider; empty for a shape that is not a box.</summary>
		internal virtual bool GetBox(out Vector2 min, out Vector2 max)
		{
			min = max = Vector2.zero;
			return false;
		}

		public bool OverlapPoint(Vector2 point)
		{
			Vector2 min, max;
			return GetBox(out min, out max) && point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override bool GetBox(out Vector2 min, out Vector2 max)
		{
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			Vector2 c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			Vector2 half = new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
			min = c - half;
			max = c + half;
			return true;
		}
	}

	/// <summary>What OnCollision*2D receives: the other collider, its object and body.</summary>
	public class Collision2D
	{
		internal Collision2D(Collider2D other)
		{
			collider = other;
		}

		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		const int DefaultRaycastLayers = ~(1 << 2);		// all but "Ignore Raycast"

		static IEnumerable<Collider2D> Live(int layerMask)
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) {
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				yield return c;
			}
		}

		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Live(DefaultRaycastLayers)) {
				if (c.OverlapPoint(point)) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>The first box along the segment from start to end (a box holding start is hit at start).</summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			Vector2 d = end - start;
			foreach (Collider2D c in Live(layerMask)) {
				Vector2 min, max;
				if (!c.GetBox(out min, out max)) continue;
				float t;
				if (!SegmentBox(start, d, min, max, out t)) continue;
				if (t < bestT) {
					bestT = t;
					best = new RaycastHit2D { collider = c };
				}
			}
			return best;
		}

		// Slab test of start + d * t, t in [0, 1], against the box [min, max].
		static bool SegmentBox(Vector2 start, Vector2 d, Vector2 min, Vector2 max, out float tHit)
		{
			float t0 = 0f, t1 = 1f;
			tHit = 0f;
			float[] s = { start.x, start.y }, dir = { d.x, d.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
			for (int axis = 0; axis < 2; axis++) {
				if (Math.Abs(dir[axis]) < 1e-12f) {
					if (s[axis] < lo[axis] || s[axis] > hi[axis]) return false;
					continue;
				}
				float a = (lo[axis] - s[axis]) / dir[axis];
				float b = (hi[axis] - s[axis]) / dir[axis];
				if (a > b) { float tmp = a; a = b; b = tmp; }
				if (a > t0) t0 = a;
				if (b < t1) t1 = b;
				if (t0 > t1) return false;
			}
			tHit = t0;
			return true;
		}
	}
}
