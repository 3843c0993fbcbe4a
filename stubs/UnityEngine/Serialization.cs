// Stand-in for the Unity engine (UnityEngine): what the engine's serializer does to script fields — the defaults a new component
// gets (null string -> "", null list/array -> empty, null [Serializable] class -> new instance) and the copy Instantiate makes
// (references into the cloned hierarchy point at the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		/// <summary>
		/// Nesting deeper than this is neither filled with defaults nor copied. Unity's own
		/// serializer stops at ten levels.
		/// </summary>
		const int kMaxDepth = 7;
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

		static bool IsCore(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		/// <summary>Instance fields of the type and its bases (below the engine's own base classes), delegates left out.</summary>
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (sFields.TryGetValue(type, out found)) return found;
			var list = new List<FieldInfo>();
			for (Type t = type; !IsCore(t); t = t.BaseType)
				foreach (var f in t.GetFields(kFlags))
					if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			return sFields[type] = list.ToArray();
		}

		/// <summary>Saved by the engine: public or [SerializeField], not [NonSerialized]. For a copy, every field of a stand-in type
		/// too (the state an engine component keeps natively).</summary>
		internal static bool IsSerialized(FieldInfo f, bool forCopy)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (f.IsPublic || (forCopy && f.DeclaringType.Assembly == typeof(Object).Assembly)) return true;
			// Only the attribute's name is checked here, so an attribute named SerializeField in
			// any namespace counts. Unity counts only UnityEngine.SerializeField.
			foreach (var a in f.CustomAttributes) if (a.AttributeType.Name == "SerializeField") return true;
			return false;
		}

		internal static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && !t.ContainsGenericParameters
				&& Attribute.IsDefined(t, typeof(SerializableAttribute), false)
				&& !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(kFlags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static void ApplyDefaults(object target) { Fill(target, 0); }

		static void Fill(object target, int depth)
		{
			foreach (var f in Fields(target.GetType()))
			{
				if (!IsSerialized(f, false)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(target);
				if (v == null)
				{
					if (t == typeof(string)) f.SetValue(target, "");
					else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
					else if (depth < kMaxDepth && IsSerializableClass(t))
					{
						object n = Activator.CreateInstance(t, true);
						f.SetValue(target, n);
						Fill(n, depth + 1);
					}
				}
				else if (depth < kMaxDepth)
				{
					if (IsSerializableClass(v.GetType())) Fill(v, depth + 1);
					else if (v is IList items && !(v is Object)) foreach (var item in items) if (item != null && IsSerializableClass(item.GetType())) Fill(item, depth + 1);
				}
			}
		}

		/// <summary>Copies the saved fields of src into dst; Object references found in map become their clones.</summary>
		internal static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(src.GetType()))
			{
				if (!IsSerialized(f, true)) continue;
				object v;
				if (CopyValue(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
			}
		}

		static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o)
			{
				Object clone;
				if (map.TryGetValue(o, out clone)) copy = clone;
				return true;
			}
			if (depth >= kMaxDepth) return false;
			Type t = v.GetType();
			if (v is Array arr && t.GetArrayRank() == 1)
			{
				var a = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e; if (CopyValue(arr.GetValue(i), map, depth + 1, out e)) a.SetValue(e, i); }
				copy = a;
				return true;
			}
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v) { object e; list.Add(CopyValue(item, map, depth + 1, out e) ? e : null); }
				copy = list;
				return true;
			}
			if (IsSerializableClass(t))
			{
				object n = Activator.CreateInstance(t, true);
				Copy(v, n, map, depth + 1);
				copy = n;
				return true;
			}
			return false;
		}
	}

	/// <summary>Instantiate: clones the whole hierarchy of the original (or a plain copy of another Object).</summary>
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.mGameObject;
			if (src == null)
			{
				Object plain = original.ShallowCopy();
				plain.name = original.name + "(Clone)";
				return plain;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject dst;
			World.CloneDepth++;
			try
			{
				var pairs = new List<KeyValuePair<Component, Component>>();
				dst = CloneTree(src, null, map, pairs);
				foreach (var p in pairs)
				{
					Serialization.Copy(p.Key, p.Value, map, 0);
					Serialization.ApplyDefaults(p.Value);
				}
				dst.name = src.name + "(Clone)";
				Transform st = src.mTransform, dt = dst.mTransform;
				if (parent != null)
				{
					dt.SetParent(parent, false);
					if (worldStays) { dt.position = st.position; dt.rotation = st.rotation; }
				}
				else
				{
					dt.mLocalPosition = st.position;
					dt.mLocalRotation = st.rotation;
				}
				if (position.HasValue) { dt.position = position.Value; dt.rotation = rotation.Value; }
			}
			finally { World.CloneDepth--; }
			World.RefreshTree(dst);
			return original is Component c ? map[c] : dst;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name);
			dst.mActiveSelf = src.mActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			Transform st = src.mTransform, dt = dst.mTransform;
			dt.mLocalPosition = st.mLocalPosition;
			dt.mLocalRotation = st.mLocalRotation;
			dt.mLocalScale = st.mLocalScale;
			if (parent != null) { dt.mParent = parent; parent.mChildren.Add(dt); }
			map[src] = dst;
			map[st] = dt;
			foreach (var c in src.mComponents)
			{
				if (c is Transform) continue;
				var copy = World.CreateComponent(dst, c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).mEnabled = b.mEnabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (var child in st.mChildren.ToArray()) CloneTree(child.mGameObject, dt, map, pairs);
			return dst;
		}
	}
}
