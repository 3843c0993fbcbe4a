// Stand-in for the Unity engine (UnityEngine): Component, Behaviour (enabled) and MonoBehaviour (scripts: coroutines, Invoke, print).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.mTransform; } }
		public override string name
		{
			// With no game object the name is kept on the component itself; in Unity every
			// component belongs to a game object, so that case does not arise there.
			get { return ReferenceEquals(mGameObject, null) ? base.name : mGameObject.name; }
			set { if (ReferenceEquals(mGameObject, null)) base.name = value; else mGameObject.name = value; }
		}
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public bool CompareTag(string t) { return mGameObject.CompareTag(t); }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return mGameObject.GetComponentInParent<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		/// <summary>For scripts, turning it on or off runs OnEnable / OnDisable (coroutines keep running).</summary>
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (this is MonoBehaviour mb) World.Refresh(mb);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && !mDestroyed && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mEnabledState, mStarted;

		/// <summary>Runs the routine to its first yield at once; null (with an error) when the object is inactive.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Select(Messages.Find(GetType(), methodName), value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = Messages.Call(this, m, value, false) as IEnumerator;
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(c => c.mOwner == this && c.mName == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(c => c.mOwner == this); }

		/// <summary>Calls the named method after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) { World.Invokes.Add(new World.InvokeEntry { Owner = this, Name = methodName, Time = Time.sTime + time }); }

		public static void print(object message) { Debug.Log(message); }
	}
}
