// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components with a Transform, active state,
// tag and layer; Find, SetActive (runs the life cycle), AddComponent / GetComponent*, SendMessage / BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		internal bool mKeep;
		string mTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			mIsAsset = World.PrefabDepth > 0;
			World.Objects.Add(this);
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted and null becomes "Untagged"; Unity throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return mTag; } set { mTag = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is accepted here; Unity allows only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string t) { return mTag == t; }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; !ReferenceEquals(t, null); t = t.mParent)
					if (!t.mGameObject.mActiveSelf) return false;
				return true;
			}
		}

		/// <summary>Activating runs Awake (first time) and OnEnable down the hierarchy; deactivating runs OnDisable and stops coroutines.</summary>
		public void SetActive(bool value)
		{
			if (mActiveSelf == value || mDestroyed) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy) World.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return mTransform;
			var c = World.CreateComponent(this, type);
			Serialization.ApplyDefaults(c);
			if (c is MonoBehaviour mb) World.Refresh(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in mComponents) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = Collect<T>(typeof(T), true, false, includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(typeof(T), true, false, includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			var all = Collect<T>(typeof(T), false, true, includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		T[] Collect<T>(Type type, bool down, bool up, bool includeInactive)
		{
			var list = new List<T>();
			if (up)
			{
				for (Transform t = mTransform; !ReferenceEquals(t, null); t = t.mParent)
					if (includeInactive || t.mGameObject.activeInHierarchy) AddMatches(t.mGameObject, type, list);
			}
			else if (down) AddTree(this, type, list, includeInactive);
			else AddMatches(this, type, list);
			return list.ToArray();
		}
		static void AddMatches<T>(GameObject go, Type type, List<T> list)
		{
			foreach (var c in go.mComponents) if (type.IsInstanceOfType(c)) list.Add((T)(object)c);
		}
		static void AddTree<T>(GameObject go, Type type, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			AddMatches(go, type, list);
			foreach (var child in go.mTransform.mChildren) AddTree(child.mGameObject, type, list, includeInactive);
		}

		/// <summary>An active object of the scene by name, or by path "A/B" (a leading "/" means from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (var go in World.Objects)
			{
				if (go.mDestroyed || go.mIsAsset || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.mTransform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.mParent;
					if (ReferenceEquals(t, null) || t.mGameObject.name != parts[i]) break;
				}
				if (i < 0 && (!rooted || ReferenceEquals(t.mParent, null))) return go;
			}
			return null;
		}

		/// <summary>Calls the method of that name (any visibility) on every script of this object; value goes to a one-parameter method.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = activeInHierarchy && Messages.SendTo(this, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>SendMessage to this object and each of its active children, depth first.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool got = Broadcast(this, methodName, parameter);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			if (go.mDestroyed || !go.activeInHierarchy) return false;
			bool got = Messages.SendTo(go, methodName, parameter);
			foreach (var child in go.mTransform.mChildren.ToArray()) got |= Broadcast(child.mGameObject, methodName, parameter);
			return got;
		}
	}
}
