using Cydalor.Core.UI;
using System;
using UnityEngine;
using Cydalor.Core;

/// <summary>
/// Abstract class for communicating with platform specific APIs
/// </summary>
abstract public class Platform {
    /// <summary>
    /// Null until Init runs. Logger.SendReport and other callers rely on it being set.
    /// </summary>
    static public Platform Main;

    /// <summary>
    /// Private and never assigned here, so IsTrialMode returns false unless a subclass overrides
    /// it.
    /// </summary>
    private bool _isTrial;

    #region Share
    /// <summary>
    /// Shares the designated text in a platform specific manner.
    /// </summary>
    public abstract void ShareStatus(string message);

    /// <summary>
    /// Shares the designated text and link in a platform specific manner.
    /// </summary>
    /// <param name="link">The link to add along with the text.</param>
    public abstract void ShareLink(string link, string title, string message);
    #endregion Share

    #region Review
    /// <summary>
    /// Displays the review dialog allowing the user to review your app.
    /// </summary>
    public abstract void ShowReviewUI();
    #endregion Review

    #region Mail
    /// <summary>
    /// Displays the email composer on the device so the user may send an email easily.
    /// </summary>
    /// <param name="subject">The subject of the email.</param>
    /// <param name="body">The email body.</param>
    /// <param name="to">Whom to send it to.</param>
    /// <param name="bcc">The blind copy.</param>
    /// <param name="cc">The copy.</param>
    public abstract void ShowEmailComposer(string subject, string body, string to, string bcc, string cc);
    #endregion Mail

    #region AppStore
    public abstract void OpenMarketplacePage();

    #endregion AppStore

    #region NativeAlert
    /// <summary>
    /// Displays a native system message with just one button.
    /// </summary>
    /// <param name="title">The title of the message.</param>
    /// <param name="message">The message.</param>
    /// <param name="buttonText">The text to show on the button.</param>
    public abstract void ShowSystemMessage(string title, string message, string buttonText);
    #endregion NativeAlert

    #region ActivitySpinner
    /// <summary>
    /// Shows the system activity spinner.
    /// </summary>
    public abstract void ShowActivitySpinner();

    /// <summary>
    /// Hides the activity spinner.
    /// </summary>
    public abstract void HideActivitySpinner();
    #endregion ActivitySpinner

    /// <summary>
    /// Protected, so instances only come from subclasses such as the one Init creates.
    /// </summary>
    protected Platform() { }

    /// <summary>
    /// Always creates PlatformMobile. Calling it again replaces Main with a new instance.
    /// </summary>
    static public void Init() {
        Main = new PlatformMobile();
    }

    /// <summary>
    /// Gets if the system is currently playing any audio. This necesitates different behavior if the app is playing its own background music.
    /// </summary>
    public virtual bool IsSystemPlayingAudio() {
        // Defaults to false; platform subclasses override it.
        return false;
    }

    /// <summary>
    /// Gets if the app is in trial mode.
    /// </summary>
    public virtual bool IsTrialMode() {
        return _isTrial;
    }

    /// <summary>
    /// Gets the device log file, if the platform provides one. By default no file is available.
    /// </summary>
    /// <param name="action">The callback of Action<byte[]>, receiving the file or null.</param>
    public virtual void GetDeviceLog(Action<byte[]> action) {
        // The callback runs synchronously with null. A null action throws NullReferenceException.
        action(null);
    }
}
