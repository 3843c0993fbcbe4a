// Stand-in for the Unity engine (UnityEngine): 2D physics on axis-aligned boxes (BoxCollider2D bounds, trigger enter / stay / exit
// between overlapping colliders where one is a trigger, Physics2D.Raycast to the nearest box) and the 3D types, which hit nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		/// <summary>World-space box (no rotation) around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Live { get { return !mDestroyed && mEnabled && !mGameObject.mIsAsset && mGameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Vector3 c = t.TransformPoint(offset);
				return new Bounds(new Vector3(c.x, c.y, t.position.z), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static HashSet<(Collider2D, Collider2D)> sTouching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>The nearest collider the ray meets (one the origin lies in counts, at distance 0).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hit = new RaycastHit2D();
			Vector2 d = direction.normalized;
			if (d.sqrMagnitude == 0f) return hit;
			float best = float.PositiveInfinity;
			foreach (var c in World.Colliders2D)
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float tMin = 0f, tMax = distance;
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax)) continue;
				if (!Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
				if (tMin < best)
				{
					best = tMin;
					hit.collider = c;
				}
			}
			return hit;
		}

		static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
		{
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
			if (t1 > tMin) tMin = t1;
			if (t2 < tMax) tMax = t2;
			return tMin <= tMax;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;
		}

		/// <summary>Once a frame: OnTriggerEnter2D / Stay2D / Exit2D to the scripts of both objects of each trigger pair.</summary>
		internal static void Step()
		{
			var now = new HashSet<(Collider2D, Collider2D)>();
			var live = World.Colliders2D.FindAll(c => c.Live);
			var boxes = live.ConvertAll(c => c.bounds);
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.mGameObject, b.mGameObject) && Overlap(boxes[i], boxes[j]))
						now.Add((a, b));
				}
			var before = sTouching;
			sTouching = now;
			foreach (var p in before) if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
			foreach (var p in now) Send(p, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
		}

		static void Send((Collider2D, Collider2D) p, string message)
		{
			Deliver(p.Item1, p.Item2, message);
			Deliver(p.Item2, p.Item1, message);
		}

		static void Deliver(Collider2D to, Collider2D other, string message)
		{
			if (to.mDestroyed || !to.mGameObject.activeInHierarchy) return;
			foreach (var c in to.mGameObject.mComponents.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.mDestroyed) continue;
				var m = Messages.Select(Messages.Find(b.GetType(), message), other);
				if (m != null) Messages.Call(b, m, other, true);
			}
		}

		internal static void Clear() { sTouching.Clear(); }
	}

	public class Collider : Component
	{
		/// <summary>No 3D physics exists: never hits.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
	}

	/// <summary>No 3D colliders exist in the game: every ray misses.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
