// Stand-in for the Unity engine (UnityEngine): Color, Rect, Bounds, Ray, AnimationCurve (linear keys), LayerMask and a seedable Random.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }

		/// <summary>
		/// Compares each channel exactly, unlike Unity, whose Color equality counts two colors as
		/// equal when they differ by a tiny amount, so near-equal results of arithmetic compare as
		/// different here.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		Vector3 mCenter, mExtents;
		public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { mExtents = (max - min) * 0.5f; mCenter = min + mExtents; }
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", mCenter, mExtents); }
	}

	public struct Ray
	{
		/// <summary>
		/// Origin and direction are dropped and the ray keeps no members, unlike Unity's Ray, which
		/// stores both and normalizes the direction.
		/// </summary>
		public Ray(Vector3 origin, Vector3 direction) { }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>A curve through its keys, joined by straight lines, held flat before the first and after the last.</summary>
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> mKeys = new List<Keyframe>();
		public AnimationCurve(params Keyframe[] keys) { if (keys != null) foreach (var k in keys) AddKey(k); }

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < mKeys.Count && mKeys[i].time < key.time) i++;
			if (i < mKeys.Count && mKeys[i].time == key.time) return -1;
			mKeys.Insert(i, key);
			return i;
		}

		public float Evaluate(float t)
		{
			if (mKeys.Count == 0) return 0f;
			if (t <= mKeys[0].time) return mKeys[0].value;
			for (int i = 1; i < mKeys.Count; i++)
			{
				Keyframe a = mKeys[i - 1], b = mKeys[i];
				if (t <= b.time) return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
			}
			return mKeys[mKeys.Count - 1].value;
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only these built-in names resolve: a layer named in a project's settings gives -1 here,
		/// unlike Unity, which finds it, so GetMask leaves its bit out.
		/// </summary>
		static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		int mMask;
		public int value { get { return mMask; } set { mMask = value; } }
		public static implicit operator int(LayerMask m) { return m.mMask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mMask = i; return m; }

		public static int NameToLayer(string name) { return Array.IndexOf(sNames, name); }
		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	/// <summary>Xorshift128 generator; the same seed (Random.InitState, EngineHost.Reset) gives the same numbers.</summary>
	public static class Random
	{
		static uint sX, sY, sZ, sW;
		static Random() { InitState(1); }

		public static void InitState(int seed)
		{
			sX = (uint)seed;
			sY = sX * 1812433253u + 1;
			sZ = sY * 1812433253u + 1;
			sW = sZ * 1812433253u + 1;
		}

		static uint Next()
		{
			uint t = sX ^ (sX << 11);
			sX = sY; sY = sZ; sZ = sW;
			return sW = sW ^ (sW >> 19) ^ t ^ (t >> 8);
		}

		/// <summary>From 0 to 1, both included.</summary>
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }
		/// <summary>min included, max included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
		/// <summary>min included, max excluded; min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}
		public static Vector3 insideUnitSphere
		{
			get { while (true) { var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (p.sqrMagnitude <= 1f) return p; } }
		}
	}
}
