using Cydalor.Core.UI;
using UnityEngine;
using DG.Tweening;
using Cydalor.Core.Utility;

public class OilHunt2PromoMenu : UIMenu
{
    public const string KEY_INTERACTED = "PromoSequelInteracted";
    public const string KEY_CONFIG_SEQUEL = "PromoSequel";

    [SerializeField]
    protected bool animateMenu;
    [SerializeField]
    protected Vector3 scalePunch;
    [SerializeField]
    protected float scaleTime;
    [SerializeField]
    protected int scaleVibrato = 2;
    [SerializeField]
    protected float scaleIntensity = 0.5f;
    [SerializeField]
    protected float scaleDelay = 0.5f;

    /// <summary>
    /// Value == 1: Yes
    /// </summary>
    /// <value><c>true</c> if has interacted; otherwise, <c>false</c>.</value>
    public static bool HasInteracted
    {
        get
        {
            return PlayerConfig.Get<int>(KEY_INTERACTED, 0) == 1;
        }
    }

    protected override void Start()
    {
        if (animateMenu)
        {
            transform.DOPunchScale(scalePunch,scaleTime, scaleVibrato, scaleIntensity).SetLoops(-1).SetDelay(scaleDelay);
        }

        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (HasInteracted)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    public void ExecutePromo()
    {
        Debug.Log("Execute promo");

        // Fetch url
        Config config = AppConfig.Get<Config>(KEY_CONFIG_SEQUEL, null);
        string platform = string.Empty;
#if UNITY_IOS
        platform = "iOS";
#elif UNITY_ANDROID
        platform = "Android";
#else
        platform = Application.platform.ToString();
#endif

        if (string.IsNullOrEmpty(platform))
        {
            return;
        }
        string url = config != null ? config.Get(platform, string.Empty) : string.Empty;
        Debug.LogFormat("Execute promo: {0}", url);

        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        PlayerConfig.Set(KEY_INTERACTED, 1);

        UIManager.Main.HideMenu<OilHunt2PromoMenu>(() =>
           {
               Application.OpenURL(url);
               gameObject.SetActive(false);
           }
        );
    }
}
