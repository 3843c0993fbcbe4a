// Stand-in for the Unity engine (UnityEngine): Transform, the position / rotation / scale of a GameObject in a parent-child tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition = Vector3.zero;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return HasParent ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
			set { mLocalPosition = HasParent ? mParent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return HasParent ? mParent.rotation * mLocalRotation : mLocalRotation; }
			set { mLocalRotation = HasParent ? Quaternion.Inverse(mParent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// lossyScale multiplies the local scales up the chain component by component and ignores
		/// rotations, so under a rotated parent with a non-uniform scale it can differ from Unity's
		/// lossyScale, which accounts for rotation.
		/// </summary>
		public Vector3 lossyScale { get { return HasParent ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		bool HasParent { get { return !ReferenceEquals(mParent, null); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return HasParent ? mParent.TransformPoint(local) : local;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = HasParent ? mParent.InverseTransformPoint(p) : p;
			return Unscale(Quaternion.Inverse(mLocalRotation) * (local - mLocalPosition), mLocalScale);
		}

		static Vector3 Unscale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		/// <summary>Keeps the world position, rotation and scale when worldPositionStays; a change of active state runs the life cycle.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (Dead(p)) p = null;
			if (ReferenceEquals(p, mParent)) return;
			for (Transform t = p; !ReferenceEquals(t, null); t = t.mParent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot set a Transform's parent to itself or its child."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasActive = mGameObject.activeInHierarchy;
			if (HasParent) mParent.mChildren.Remove(this);
			mParent = p;
			if (HasParent) p.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				mLocalScale = HasParent ? Unscale(ws, p.lossyScale) : ws;
			}
			if (wasActive != mGameObject.activeInHierarchy) World.RefreshTree(mGameObject);
		}

		/// <summary>A child by name, or by path "A/B" below this transform; inactive children included.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.mChildren) if (c.mGameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// Enumeration runs over a copy of the child list taken when it starts, so children added
		/// or removed during the loop do not change what is visited; Unity walks the live children
		/// by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}
}
