// Stand-in for the Unity engine (UnityEngine): Application (an Android player: LoadLevel at the end of the frame, Quit, OpenURL
// prints), Time (a fixed 1/30 s a frame), Input (set by the host), Debug (prints to the console) and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		internal static string sLoadedLevelName = "";

		/// <summary>
		/// Always Android in this stub, whatever machine runs it; Unity returns the platform the
		/// player really runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get { return sLoadedLevelName; } }

		/// <summary>EngineHost.PersistentDataPath (made if missing).</summary>
		public static string persistentDataPath
		{
			get { string p = EngineHost.PersistentDataPath; Directory.CreateDirectory(p); return p; }
		}

		/// <summary>Loads the scene at the end of the current frame.</summary>
		public static void LoadLevel(string name) { World.PendingLevel = name; }
		/// <summary>
		/// Only raises a flag for the host to read; Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }
		/// <summary>
		/// Only prints the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			try
			{
				logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
				logMessageReceived?.Invoke(condition, stackTrace, type);
			}
			catch (Exception) { }
		}
	}

	public static class Time
	{
		public const float kFrame = 1f / 30f;
		internal static double sTime, sUnscaled;
		static float sTimeScale = 1f;

		public static float time { get { return (float)sTime; } }
		/// <summary>
		/// A fixed 1/30 s scaled by sTimeScale, which only Reset sets, so it stays 1; Unity reports
		/// the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return kFrame * sTimeScale; } }
		/// <summary>
		/// Counts frames at 1/30 s each, not wall-clock time as in Unity, so it is unscaled but not
		/// real time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)sUnscaled; } }

		internal static void Advance() { sTime += (double)kFrame * sTimeScale; sUnscaled += kFrame; }
		internal static void Reset() { sTime = sUnscaled = 0; sTimeScale = 1f; }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	/// <summary>Mouse and keys as the host sets them (EngineHost.SetMouseButton, PressKey); Down / Up only in the frame of the change.</summary>
	public static class Input
	{
		static readonly bool[] sHeld = new bool[3], sDown = new bool[3], sUp = new bool[3];
		static readonly Queue<bool>[] sQueued = { new Queue<bool>(), new Queue<bool>(), new Queue<bool>() };
		static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>(), sKeysUp = new HashSet<KeyCode>(), sKeysQueued = new HashSet<KeyCode>();
		internal static Vector3 sMousePosition;

		public static Vector3 mousePosition { get { return sMousePosition; } }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && sHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && sDown[button]; }
		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }

		internal static void QueueMouse(int button, bool down) { sQueued[button].Enqueue(down); }
		internal static void QueueKey(KeyCode key) { sKeysQueued.Add(key); }

		/// <summary>Takes at most one queued change per button, so a quick press and release spans two frames.</summary>
		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				sDown[i] = sUp[i] = false;
				if (sQueued[i].Count == 0) continue;
				bool v = sQueued[i].Dequeue();
				if (v == sHeld[i]) continue;
				sHeld[i] = v;
				if (v) sDown[i] = true; else sUp[i] = true;
			}
			sKeysUp.Clear();
			sKeysUp.UnionWith(sKeysDown);
			sKeysDown.Clear();
			sKeysDown.UnionWith(sKeysQueued);
			sKeysQueued.Clear();
		}

		internal static void Reset()
		{
			for (int i = 0; i < 3; i++) { sHeld[i] = sDown[i] = sUp[i] = false; sQueued[i].Clear(); }
			sKeysDown.Clear(); sKeysUp.Clear(); sKeysQueued.Clear();
			sMousePosition = Vector3.zero;
		}
	}

	/// <summary>Prints to the console ("[Log] ", "[Warning] ", "[Error] ") and raises Application.logMessageReceived(Threaded).</summary>
	public static class Debug
	{
		static readonly object sLock = new object();

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { LogException(exception, null); }

		/// <summary>Prints the exception with the first lines of its stack.</summary>
		public static void LogException(Exception exception, Object context)
		{
			var lines = new List<string>();
			foreach (var l in (exception.StackTrace ?? "").Split('\n'))
				if (lines.Count < 4 && !l.Contains("System.Reflection") && !l.Contains("InvokeStub_")) lines.Add(l.TrimEnd());
			string top = string.Join("\n", lines);
			string text = exception.GetType().Name + ": " + exception.Message;
			Print("[Error] " + text + (top.Length > 0 ? "\n" + top : ""));
			Application.RaiseLog(text, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Print((type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ") + text);
			Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
		}

		static void Print(string line) { lock (sLock) Console.WriteLine(line); }
	}
}
