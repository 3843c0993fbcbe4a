// Stand-in for the Unity engine (UnityEngine): how the engine finds and calls script messages (Awake, Update, OnTriggerEnter2D,
// SendMessage targets...) by name on the most derived type, any visibility; an exception is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> sCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly MethodInfo[] sNone = new MethodInfo[0];
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The methods of that name declared by the most derived type that declares one.</summary>
		internal static MethodInfo[] Find(Type type, string name)
		{
			var key = (type, name);
			MethodInfo[] found;
			if (sCache.TryGetValue(key, out found)) return found;
			found = sNone;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				var list = new List<MethodInfo>();
				foreach (var m in t.GetMethods(kFlags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				if (list.Count > 0) { found = list.ToArray(); break; }
			}
			sCache[key] = found;
			return found;
		}

		/// <summary>A one-parameter method that takes the argument, else one without parameters, else a one-parameter one.</summary>
		internal static MethodInfo Select(MethodInfo[] methods, object arg)
		{
			MethodInfo none = null, one = null;
			foreach (var m in methods)
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { none = none ?? m; continue; }
				Type pt = ps[0].ParameterType;
				bool fits = arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg);
				if (fits && arg != null) return m;
				if (one == null || fits) one = m;
			}
			return none ?? one;
		}

		internal static object Call(MonoBehaviour b, MethodInfo m, object arg, bool startCoroutine)
		{
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				object r = m.Invoke(b, args);
				if (startCoroutine && r is IEnumerator e) b.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, b); }
			catch (ArgumentException e) { Debug.LogException(e, b); }
			return null;
		}

		/// <summary>Sends a life-cycle message (no parameters).</summary>
		internal static void Send(MonoBehaviour b, string name)
		{
			var methods = Find(b.GetType(), name);
			foreach (var m in methods)
				if (m.GetParameters().Length == 0) { Call(b, m, null, true); return; }
		}

		/// <summary>Sends to every script of the object; true when one had the method.</summary>
		internal static bool SendTo(GameObject go, string name, object arg)
		{
			bool got = false;
			foreach (var c in go.mComponents.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.mDestroyed) continue;
				var m = Select(Find(b.GetType(), name), arg);
				if (m == null) continue;
				got = true;
				Call(b, m, arg, true);
			}
			return got;
		}
	}
}
