// Stand-in for the Unity engine (UnityEngine): the device, plain. A 1080x1920 portrait phone
// screen; fixed device facts; Handheld.Vibrate prints one line where a person would feel it.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("[Handheld] Vibrate"); }
	}

	/// <summary>
	/// Only Handheld is defined here; Unity's DeviceType also has Unknown, Console and Desktop.
	/// </summary>
	public enum DeviceType { Handheld = 1 }

	/// <summary>
	/// Unity's NPOTSupport also has None and Restricted; only Full exists here.
	/// </summary>
	public enum NPOTSupport { Full = 2 }

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed string, unlike Unity, which gives an identifier that differs from one device to
		/// another.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
		public static string deviceModel { get { return "Stand-in Android phone"; } }
		public static string deviceName { get { return "Stand-in"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0 (stand-in)"; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int graphicsShaderLevel { get { return 35; } }
		public static int maxTextureSize { get { return 4096; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "ARMv8 (stand-in)"; } }
		public static int supportedRenderTargetCount { get { return 4; } }
		public static bool supports3DTextures { get { return true; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsInstancing { get { return true; } }
		public static bool supportsLocationService { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsRenderToCubemap { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsSparseTextures { get { return false; } }
		public static int supportsStencil { get { return 1; } }
		public static bool supportsVibration { get { return true; } }
		public static int systemMemorySize { get { return 3072; } }
	}
}
