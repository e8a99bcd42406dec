// Stand-in for the Unity engine's 2D physics, kept plain: bodies move by velocity with linear drag,
// colliders are tested for overlap in world space (box and polygon by their bounds, circles as circles),
// and OnTriggerEnter2D/OnTriggerExit2D go to both objects when a pair with a trigger starts or stops
// overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Gimmick" };
		public static int NameToLayer(string name) => Array.IndexOf(_layers, name);
	}

	public class Rigidbody2D : Component
	{
		Vector2 _force;
		public Vector2 velocity { get; set; }
		public float drag { get; set; }
		/// <summary>
		/// Force is added as if the mass were 1, since this body has no mass, while Unity divides
		/// the force by the body's mass.
		/// </summary>
		public void AddForce(Vector2 force) => _force += force;
		internal void Step(float dt)
		{
			// No gravity is applied in this stub, unlike Unity, where dynamic bodies also speed up
			// by Physics2D.gravity times gravityScale.
			velocity += _force * dt;
			_force = Vector2.zero;
			velocity *= 1f / (1f + dt * drag);
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal Vector2 Center => transform.TransformPoint(offset);
		internal abstract (Vector2 min, Vector2 max) WorldBox();
		public Bounds bounds { get { var b = WorldBox(); return new Bounds((b.min + b.max) / 2, b.max - b.min); } }

		protected (Vector2, Vector2) BoxOf(IEnumerable<Vector2> localPoints)
		{
			var world = localPoints.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToList();
			if (world.Count == 0) return (Center, Center);
			return (new Vector2(world.Min(p => p.x), world.Min(p => p.y)), new Vector2(world.Max(p => p.x), world.Max(p => p.y)));
		}

		internal bool Overlaps(Collider2D other)
		{
			if (this is CircleCollider2D a && other is CircleCollider2D b)
				return Vector2.Distance(a.Center, b.Center) < a.WorldRadius + b.WorldRadius;
			if (this is CircleCollider2D c) return c.OverlapsBox(other.WorldBox());
			if (other is CircleCollider2D d) return d.OverlapsBox(WorldBox());
			var (min1, max1) = WorldBox(); var (min2, max2) = other.WorldBox();
			return min1.x < max2.x && min2.x < max1.x && min1.y < max2.y && min2.y < max1.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override (Vector2, Vector2) WorldBox() => BoxOf(new[] { -size / 2, size / 2, new Vector2(-size.x, size.y) / 2, new Vector2(size.x, -size.y) / 2 });
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
		internal override (Vector2, Vector2) WorldBox() => (Center - Vector2.one * WorldRadius, Center + Vector2.one * WorldRadius);
		internal bool OverlapsBox((Vector2 min, Vector2 max) box)
		{
			Vector2 c = Center;
			var nearest = new Vector2(Mathf.Clamp(c.x, box.min.x, box.max.x), Mathf.Clamp(c.y, box.min.y, box.max.y));
			return Vector2.Distance(nearest, c) < WorldRadius;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
		internal override (Vector2, Vector2) WorldBox() => BoxOf(points);
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() => _touching.Clear();

		static List<Collider2D> Colliders() =>
			Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

		/// <summary>
		/// The default mask -1 takes every layer in this stub, while Unity's default mask leaves
		/// out the Ignore Raycast layer.
		/// </summary>
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
		{
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				bool hit = c is CircleCollider2D circle
					? Vector2.Distance(circle.Center, point) < circle.WorldRadius + radius
					: Distance(c.WorldBox(), point) < radius;
				if (hit) return c;
			}
			return null;
		}

		static float Distance((Vector2 min, Vector2 max) box, Vector2 p) =>
			Vector2.Distance(new Vector2(Mathf.Clamp(p.x, box.min.x, box.max.x), Mathf.Clamp(p.y, box.min.y, box.max.y)), p);

		/// <summary>One frame: bodies move, then trigger pairs are compared with the frame before.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step(dt);
			List<Collider2D> all = Colliders();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					// Pairs without a trigger are skipped, so solid colliders pass through each
					// other and get no collision messages, and no Rigidbody2D is needed for
					// trigger messages, all unlike Unity.
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
					var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now.Add(pair);
				}
			foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
			{
				_touching.Remove(pair);
				Send(pair, "OnTriggerExit2D");
			}
			foreach (var pair in now.Where(p => !_touching.Contains(p)).ToList())
			{
				_touching.Add(pair);
				Send(pair, "OnTriggerEnter2D");
			}
		}

		static void Send((Collider2D a, Collider2D b) pair, string message)
		{
			if (pair.a) pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
			if (pair.b) pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
