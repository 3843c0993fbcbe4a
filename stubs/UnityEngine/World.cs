// Stand-in for the Unity engine (UnityEngine): the one static world of the stand-in (objects, life cycle, frame loop, scenes, prefabs).
// Internal; the host drives it through EngineHost.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class World
	{
		internal class InvokeEntry { public MonoBehaviour Owner; public string Name; public double Time; }

		internal static int NextId;
		internal static int Frame;
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> Colliders2D = new List<Collider2D>();
		internal static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
		internal static string PendingLevel;
		internal static int BuildDepth, PrefabDepth, CloneDepth;
		internal static bool QuitSent;

		/// <summary>While a scene is built (or a clone made) Awake / OnEnable wait.</summary>
		internal static bool Deferring { get { return BuildDepth > 0 || CloneDepth > 0; } }

		internal static Component CreateComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: " + type + " is not a concrete Component");
			var c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = go;
			go.mComponents.Add(c);
			if (c is MonoBehaviour mb) Behaviours.Add(mb);
			if (c is Collider2D col) Colliders2D.Add(col);
			return c;
		}

		/// <summary>Brings one script's life cycle in line with its object's state: Awake once when first active, then OnEnable / OnDisable.</summary>
		internal static void Refresh(MonoBehaviour b)
		{
			if (Deferring || b.mDestroyed || b.mGameObject.mIsAsset) return;
			GameObject go = b.mGameObject;
			if (!b.mAwoken && go.activeInHierarchy)
			{
				b.mAwoken = true;
				Messages.Send(b, "Awake");
				if (b.mDestroyed) return;
			}
			bool active = go.activeInHierarchy;
			bool want = b.mAwoken && active && b.mEnabled;
			if (want && !b.mEnabledState) { b.mEnabledState = true; Messages.Send(b, "OnEnable"); }
			else if (!want && b.mEnabledState) { b.mEnabledState = false; Messages.Send(b, "OnDisable"); }
			if (!active) b.StopAllCoroutines();
		}

		internal static void RefreshTree(GameObject go)
		{
			if (Deferring || go.mDestroyed) return;
			foreach (var c in go.mComponents.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
			foreach (var child in go.mTransform.mChildren.ToArray()) RefreshTree(child.mGameObject);
		}

		internal static void RefreshAll()
		{
			foreach (var b in Behaviours.ToArray()) Refresh(b);
		}

		internal static Object[] Find(Type type, bool includeInactive)
		{
			var found = new List<Object>();
			foreach (var go in Objects)
			{
				if (go.mDestroyed || go.mIsAsset || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (var c in go.mComponents) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			var arr = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(arr);
			return arr;
		}

		// ---- destruction ----

		internal static void DestroyNow(Object obj)
		{
			if (Object.Dead(obj)) return;
			if (obj is GameObject go)
			{
				if (go.mIsAsset && PrefabDepth == 0) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				var tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (var g in tree) foreach (var c in g.mComponents.ToArray()) if (c is MonoBehaviour b && b.mEnabledState) { b.mEnabledState = false; Messages.Send(b, "OnDisable"); }
				foreach (var g in tree) foreach (var c in g.mComponents.ToArray()) if (c is MonoBehaviour b && b.mAwoken && !b.mDestroyed) Messages.Send(b, "OnDestroy");
				if (go.mDestroyed) return;
				Transform p = go.mTransform.mParent;
				if (!ReferenceEquals(p, null)) p.mChildren.Remove(go.mTransform);
				go.mTransform.mParent = null;
				foreach (var g in tree) Forget(g);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour b)
				{
					if (b.mEnabledState) { b.mEnabledState = false; Messages.Send(b, "OnDisable"); }
					if (b.mAwoken && !b.mDestroyed) Messages.Send(b, "OnDestroy");
				}
				comp.mGameObject.mComponents.Remove(comp);
				ForgetComponent(comp);
			}
			else obj.mDestroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (var child in go.mTransform.mChildren) CollectTree(child.mGameObject, tree);
		}

		static void Forget(GameObject go)
		{
			go.mDestroyed = true;
			foreach (var c in go.mComponents) ForgetComponent(c);
			Objects.Remove(go);
		}

		static void ForgetComponent(Component c)
		{
			c.mDestroyed = true;
			if (c is MonoBehaviour b)
			{
				Coroutines.Stop(x => x.mOwner == b);
				Invokes.RemoveAll(e => ReferenceEquals(e.Owner, b));
				Behaviours.Remove(b);
			}
			if (c is Collider2D col) Colliders2D.Remove(col);
		}

		// ---- scenes ----

		/// <summary>Destroys what DontDestroyOnLoad does not keep, builds the scene, then runs Awake / OnEnable in creation order and raises sceneLoaded.</summary>
		internal static void LoadScene(string name)
		{
			Action build;
			if (!Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (var go in Objects.ToArray())
				if (!go.mDestroyed && !go.mIsAsset && ReferenceEquals(go.mTransform.mParent, null) && !go.mKeep) DestroyNow(go);
			Application.sLoadedLevelName = name;
			BuildDepth++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { BuildDepth--; }
			if (Deferring) return;
			RefreshAll();
			// sceneLoaded is raised with a default Scene value, unlike Unity, which passes the
			// scene that was actually loaded.
			SceneManager.RaiseSceneLoaded(new Scene());
		}

		internal static GameObject BuildPrefab(Func<GameObject> build)
		{
			PrefabDepth++;
			try { return build(); }
			finally { PrefabDepth--; }
		}

		// ---- the frame ----

		internal static void Step()
		{
			Frame++;
			Time.Advance();
			Input.BeginFrame();

			RunStarts();
			// Physics steps exactly once per frame here, before Update, whereas Unity runs its
			// fixed-step physics zero or more times a frame depending on elapsed time.
			Physics2D.Step();
			foreach (var b in Behaviours.ToArray()) if (b.mStarted && b.mEnabledState && !b.mDestroyed) Messages.Send(b, "Update");
			Coroutines.Tick(false);
			RunInvokes();
			foreach (var b in Behaviours.ToArray()) if (b.mStarted && b.mEnabledState && !b.mDestroyed) Messages.Send(b, "LateUpdate");
			Coroutines.Tick(true);
			RunDestroys();
			if (PendingLevel != null)
			{
				string level = PendingLevel;
				PendingLevel = null;
				LoadScene(level);
			}
			if (EngineHost.QuitRequested && !QuitSent)
			{
				QuitSent = true;
				foreach (var b in Behaviours.ToArray()) if (!b.mDestroyed && b.mAwoken) Messages.Send(b, "OnApplicationQuit");
				PlayerPrefs.Save();
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (var b in Behaviours.ToArray())
				{
					if (b.mStarted || !b.mEnabledState || b.mDestroyed) continue;
					b.mStarted = true;
					any = true;
					Messages.Send(b, "Start");
				}
				if (!any) break;
			}
		}

		static void RunInvokes()
		{
			foreach (var e in Invokes.ToArray())
			{
				if (e.Time > Time.sTime + 1e-6 || !Invokes.Remove(e) || Object.Dead(e.Owner)) continue;
				var m = Messages.Select(Messages.Find(e.Owner.GetType(), e.Name), null);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
				else Messages.Call(e.Owner, m, null, true);
			}
		}

		static void RunDestroys()
		{
			var due = PendingDestroys.FindAll(p => p.Value <= Time.sTime + 1e-6);
			PendingDestroys.RemoveAll(p => p.Value <= Time.sTime + 1e-6);
			foreach (var p in due) DestroyNow(p.Key);
		}

		/// <summary>Forgets everything without running any message (for tests).</summary>
		internal static void Reset()
		{
			foreach (var go in Objects) { go.mDestroyed = true; foreach (var c in go.mComponents) c.mDestroyed = true; }
			Objects.Clear(); Behaviours.Clear(); Colliders2D.Clear(); PendingDestroys.Clear(); Invokes.Clear();
			Scenes.Clear(); Prefabs.Clear();
			Coroutines.Clear();
			Physics2D.Clear();
			Resources.Clear();
			PendingLevel = null;
			BuildDepth = PrefabDepth = CloneDepth = 0;
			Frame = 0;
			QuitSent = false;
			Application.sLoadedLevelName = "";
			SceneManager.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.ClearCache();
			// Random is reseeded with 1 on every reset, so runs repeat the same sequence, unlike
			// Unity, which seeds it differently on each launch.
			Random.InitState(1);
		}
	}
}
