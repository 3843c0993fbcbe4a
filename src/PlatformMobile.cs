/*
 * Implements Platform for mobile by handing sharing, rating prompts, alerts and the activity
 * spinner to native plugin calls, reading the prompt texts from AppConfig with fallbacks.
 */
using Cydalor.Core.UI;
using UnityEngine;

public class PlatformMobile : Platform {
    public override void ShareStatus(string message) {
        // Returns a value if its shared
        NativeShare.ShareText(message, string.Empty);
    }

    public override void ShareLink(string link, string title, string message) {
        // The link is appended after the message, separated by one space.
        NativeShare.ShareText(string.Format("{0} {1}", message, link), string.Empty);
    }

    public override void ShowReviewUI() {
        // Each text falls back to the second argument when AppConfig has no value; both store
        // identifiers fall back to empty strings.
        string title = AppConfig.Get("RateRequest.Title", "Rate Us");
        string message = AppConfig.Get("RateRequest.Message", "Please Rate Us");
        string rate = AppConfig.Get("RateRequest.ButtonRate", "Please Rate Us");
        string refuse = AppConfig.Get("RateRequest.ButtonRefuse", "No Thanks");
        string later = AppConfig.Get("RateRequest.ButtonLater", "Later");

        MNRateUsPopup popup = new MNRateUsPopup(title, message, rate, refuse, later);
        popup.SetAppleId(AppConfig.Get("RateRequest.AppIOS", string.Empty));
        popup.SetAndroidAppUrl(AppConfig.Get("RateRequest.AppAndroid", string.Empty));
        popup.Show();
    }

    public override void ShowEmailComposer(string subject, string body, string to, string bcc, string cc) {
    }

    public override void OpenMarketplacePage() {
    }

    public override void ShowSystemMessage(string title, string message, string buttonText) {
        MNPopup popup = new MNPopup(title, message);
        popup.AddAction(buttonText, null);
        popup.Show();
    }

    public override void ShowActivitySpinner() {
        // Showing the spinner also shows a dimmer menu alongside the native preloader, and
        // HideActivitySpinner undoes both, so calls should come in pairs.
        UIManager.Main.GetMenu<DimmerMenu>().Fade(false);

        MNP.ShowPreloader(string.Empty, string.Empty);
    }

    public override void HideActivitySpinner() {
        UIManager.Main.HideMenu<DimmerMenu>();

        MNP.HidePreloader();
    }
}
