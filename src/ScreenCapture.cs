/*
 * Keeps a hidden camera that renders into a quarter-resolution texture, and only when asked.
 */
using UnityEngine;

public class ScreenCapture : MonoBehaviour {
    public RenderTexture GeneratedScreenshot;
    private Camera screenshotCamera;

    void Awake() {
        // At 1920x1080 the texture is 480x270, with a 32-bit depth buffer.
        GeneratedScreenshot = new RenderTexture(Mathf.RoundToInt(Screen.width * 0.25f), Mathf.RoundToInt(Screen.height * 0.25f), 32, RenderTextureFormat.ARGB32);

        GameObject screenshotCameraGO = new GameObject("ScreenshotCapture");
        screenshotCamera = screenshotCameraGO.AddComponent<Camera>();
        // Camera.main must exist at Awake; disabling the camera stops it rendering every frame.
        screenshotCamera.CopyFrom(Camera.main);
        screenshotCamera.enabled = false;
        screenshotCamera.targetTexture = GeneratedScreenshot;
    }

    public void GenerateScreenshot() {
        Debug.Log("GENERATE SCREENSHOT");
        screenshotCamera.Render();
    }
}
