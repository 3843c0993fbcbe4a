using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using DateTime = System.DateTime;

/// <summary>
/// Simple logging class to simplify the logs and allow us to log the trace at the same time
/// </summary>
public class Logger {
    #region LoggingText
    /// <summary>
    /// Grows with every captured message for the whole session. GetLogData sends all of it.
    /// </summary>
    static private string logData = string.Empty;
    static private readonly object logDataLock = new object();
    #endregion

    /// <summary>
    /// When null, every message is shown. When set, a message is shown if it contains any entry,
    /// and the match includes the added time and class name.
    /// </summary>
    static private List<string> filterQuery;

    // Setup a delegate function
    static private Application.LogCallback logCallback;

    /// <summary>
    /// logMessageReceivedThreaded can call HandleLog from any thread. Each call adds another
    /// subscription, so calling this twice records every message twice.
    /// </summary>
    public static void RegisterUnhandledExceptionHandler() {
        // Register the log callback
        Application.logMessageReceivedThreaded += HandleLog;
    }

    /// <summary>
    /// Process the message and adds type of function to the beginning before passing the message forward to Unity.
    /// </summary>
    static public void Log(string msg) {
        // Only Log is gated by LoggingEnabled and the filter. Warn and Err always reach Unity.
        if (BuildConfig.LoggingEnabled) {
            msg = FormatMessage(msg);

            bool show = false;

            if (filterQuery != null) {
                foreach (string categoryQuery in filterQuery) {
                    // String.Contains is an ordinal, case-sensitive substring match.
                    if (msg.Contains(categoryQuery)) {
                        show = true;
                    }
                }
            } else {
                show = true;
            }

            if (show) {
                UnityEngine.Debug.Log(msg);
            }
        }
    }

    static public void Warn(string msg) {
        UnityEngine.Debug.LogWarning(FormatMessage(msg));
    }

    static public void Err(string msg) {
        UnityEngine.Debug.LogError(FormatMessage(msg));
    }

    #region Reporting
    /// <summary>
    /// Only collects while ReportingEnabled is on. Warnings, errors, asserts and exceptions also
    /// get their stack trace appended.
    /// </summary>
    static void HandleLog(string logString, string stackTrace, LogType type) {
        if (BuildConfig.ReportingEnabled) {
            lock (logDataLock) {
                Logger.logData = Logger.logData + logString + "\n";

                if (type != LogType.Log) {
                    Logger.logData += stackTrace;
                }
            }
        }
    }

    /// <summary>
    /// This is a coroutine and must run through StartCoroutine. Platform.Main must already be set,
    /// since every path ends in a system message.
    /// </summary>
    public static IEnumerator SendReport() {
        // Gather the logs
        byte[] logData = Logger.GetLogData();

        string failureReason = null;

        if (logData != null) {
            // Set up form containing additional information
            WWWForm form = new WWWForm();
            // Sent as a multipart file field named "report", with the file name reportData.txt.
            form.AddBinaryData("report", logData, "reportData.txt");

            // Send it to the server
            WWW w = new WWW("https://services.example:3000/SendReport", form);
            // Suspends the coroutine until the request finishes, whether it succeeds or fails.
            yield return w;

            // error is null only on success.
            if (w.error != null) {
                Logger.Log(w.error);

                Platform.Main.ShowSystemMessage("Failed sending report", w.error, "Ok");
            } else {
                Logger.Log("Finished Uploading Screenshot");

                Platform.Main.ShowSystemMessage("Report Sent", "Successfully sent report.", "Ok");
            }
            w.Dispose();
        } else {
            failureReason = "Report send failed because we could not retrieve the device logs.";
        }

        if (failureReason != null) {
            Platform.Main.ShowSystemMessage("Failed sending report", failureReason, "Ok");
        }
    }
    #endregion Reporting

    static string FormatMessage(string msg) {
        // Depth 2 skips FormatMessage and the Log, Warn or Err wrapper, so it names the class that
        // called the logger. Calling FormatMessage from anywhere else names the wrong class.
        StackFrame sf = new StackFrame(2);
        // Output shape is "<long time> - [CallerClass] msg". For example, Err("x") from SpawnPoint
        // gives "<time> - [SpawnPoint] x".
        msg = string.Format("{0} - [{1}] {2}", DateTime.Now.ToLongTimeString(), sf.GetMethod().ReflectedType, msg);

        return msg;
    }

    /// <summary>
    /// This function retrieves the collected logs. Reference this function if you need access to the logs locally 
    /// on the device. For instance, if you wanted to allow users to send logs to you via email. 
    /// </summary>
    /// <returns>Returns the logs in an encoded byte[].</returns>
    public static byte[] GetLogData() {
        // The system info header always comes first, followed by the collected log, all UTF-8
        // encoded.
        string systemInfo = GetSystemInfo();

        return Encoding.UTF8.GetBytes(systemInfo + logData);
    }

    /// <summary>
    /// This function returns a comprehensive report of the application state and any information that may be useful for debugging.
    /// </summary>
    /// <returns>Returns the system information as a human readable string.</returns>
    public static string GetSystemInfo() {
        // This is more readable than sending it through a machine readable format like JSON
        return string.Format("SystemInfo:\n\n" +
            "deviceModel: {0}\n" +
            "deviceName: {1}\n" +
            "deviceType: {2}\n" +
            "deviceUniqueIdentifier: {3}\n" +
            "graphicsDeviceID: {4}\n" +
            "graphicsDeviceName: {5}\n" +
            "graphicsDeviceVendor: {6}\n" +
            "graphicsDeviceVendorID: {7}\n" +
            "graphicsDeviceVersion: {8}\n" +
            "graphicsMemorySize: {9}\n" +
            "graphicsShaderLevel: {10}\n" +
            "maxTextureSize: {11}\n" +
            "npotSupport: {12}\n" +
            "operatingSystem: {13}\n" +
            "processorCount: {14}\n" +
            "processorType: {15}\n" +
            "supportedRenderTargetCount: {16}\n" +
            "supports3DTextures: {17}\n" +
            "supportsAccelerometer: {18}\n" +
            "supportsComputeShaders: {19}\n" +
            "supportsGyroscope: {20}\n" +
            "supportsImageEffects: {21}\n" +
            "supportsInstancing: {22}\n" +
            "supportsLocationService: {23}\n" +
            "supportsRenderTextures: {24}\n" +
            "supportsRenderToCubemap: {25}\n" +
            "supportsShadows: {26}\n" +
            "supportsSparseTextures: {27}\n" +
            "supportsStencil: {28}\n" +
            "supportsVibration: {29}\n" +
            "systemMemorySize: {30}\n\n",
            SystemInfo.deviceModel,
            SystemInfo.deviceName,
            SystemInfo.deviceType,
            SystemInfo.deviceUniqueIdentifier,
            SystemInfo.graphicsDeviceID,
            SystemInfo.graphicsDeviceName,
            SystemInfo.graphicsDeviceVendor,
            SystemInfo.graphicsDeviceVendorID,
            SystemInfo.graphicsDeviceVersion,
            SystemInfo.graphicsMemorySize,
            SystemInfo.graphicsShaderLevel,
            SystemInfo.maxTextureSize,
            SystemInfo.npotSupport,
            SystemInfo.operatingSystem,
            SystemInfo.processorCount,
            SystemInfo.processorType,
            SystemInfo.supportedRenderTargetCount,
            SystemInfo.supports3DTextures,
            SystemInfo.supportsAccelerometer,
            SystemInfo.supportsComputeShaders,
            SystemInfo.supportsGyroscope,
            SystemInfo.supportsImageEffects,
            SystemInfo.supportsInstancing,
            SystemInfo.supportsLocationService,
            SystemInfo.supportsRenderTextures,
            SystemInfo.supportsRenderToCubemap,
            SystemInfo.supportsShadows,
            SystemInfo.supportsSparseTextures,
            SystemInfo.supportsStencil,
            SystemInfo.supportsVibration,
            SystemInfo.systemMemorySize
        );
    }
}
