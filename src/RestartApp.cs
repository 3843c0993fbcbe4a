using UnityEngine;

/// <summary>
/// This class gets added to scenes so that in editor mode, it can do a cool restart of the app.
/// </summary>
public class RestartApp : MonoBehaviour {
    /// <summary>
    /// Static, so it survives scene loads and the redirect happens at most once per session.
    /// </summary>
    private static bool isRestarted = false;

    void Awake() {
        // Only redirects when the app has not been initialized, which is the case when a scene was
        // opened directly.
        if(isRestarted == false && AppFlow.initializedApp == false) {
            isRestarted = true;

            // We can not run the app unless we start from the Boot scene, so do that
            SceneManager.Main.GoToScene("Boot");
        }
    }
}
