// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with Unity's null (a destroyed object equals null),
// Destroy at the end of the frame, DontDestroyOnLoad, Instantiate (hierarchy clone) and FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal int mId;
		internal bool mDestroyed;
		string mName;

		public Object() { mId = ++World.NextId; }

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return mId; }

		internal static bool Dead(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && mDestroyed); }
		public override int GetHashCode() { return mId; }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy.mId = ++World.NextId;
			copy.mDestroyed = false;
			return copy;
		}

		/// <summary>Destroyed at the end of the current frame (after LateUpdate).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			World.PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.sTime + t));
		}
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (Dead(go)) return;
			if (!ReferenceEquals(go.transform.mParent, null))
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.mKeep = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		/// <summary>Active objects of the scene only (no assets, nothing inactive).</summary>
		public static Object[] FindObjectsOfType(Type type) { return World.Find(type, false); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])World.Find(typeof(T), false); }
	}

	/// <summary>
	/// Unity's ScriptableObject offers CreateInstance to make instances; this stub has no such
	/// method.
	/// </summary>
	public class ScriptableObject : Object
	{
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
