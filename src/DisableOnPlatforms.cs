/*
 * Destroys its object at Awake depending on the platform: a disable set other than NONE takes
 * precedence over the enable set, and with both left at NONE the object is always kept.
 */
using UnityEngine;

/// <summary>
/// Simple component to destroy a game object on a platform
/// </summary>
public class DisableOnPlatforms : MonoBehaviour {
    [EnumFieldAttribute]
    public AppPlatform disableOnPlatforms;
    [EnumFieldAttribute]
    public AppPlatform enableOnPlatforms;

    void Awake() {
        AppPlatform platform = GetCurrentAppPlatform();

        bool destroyObject = false;

        if (disableOnPlatforms != AppPlatform.NONE) {
            // For example, a disable set of Android|iOS matches Android, so the object is
            // destroyed.
            if ((disableOnPlatforms & platform) == platform) {
                destroyObject = true;
            }
        } else if (enableOnPlatforms != AppPlatform.NONE) {
            if ((enableOnPlatforms & platform) != platform) {
                destroyObject = true;
            }
        }

        if (destroyObject) {
            Destroy(gameObject);
        }
    }

    AppPlatform GetCurrentAppPlatform() {
        return AppPlatform.Android;
    }
}
