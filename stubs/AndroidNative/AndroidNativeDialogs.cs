// Stand-in for the Android Native plugin's dialogs (MNPopup, MNRateUsPopup, the MNP preloader): plain.
// A shown dialog prints one line ("[Dialog] Title — message [Yes] [No]") and stays open until the host
// picks one of its buttons through NativeDialogHost; the preloader prints when it shows and hides.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MNPopup
{
	private readonly string mTitle;
	private readonly string mMessage;
	private readonly List<KeyValuePair<string, Action>> mActions = new List<KeyValuePair<string, Action>>();

	public MNPopup(string title, string message)
	{
		mTitle = title;
		mMessage = message;
	}

	public void AddAction(string title, Action callback)
	{
		mActions.Add(new KeyValuePair<string, Action>(title, callback));
	}

	public void Show()
	{
		NativeDialogHost.Add(mTitle, mMessage, mActions);
	}
}

public class MNRateUsPopup
{
	private readonly MNPopup mPopup;
	private string mAndroidAppUrl = string.Empty;

	public MNRateUsPopup(string title, string message, string rate, string decline, string remind)
	{
		mPopup = new MNPopup(title, message);
		// Rating opens the store page; declining and "later" only close the dialog.
		mPopup.AddAction(rate, () =>
		{
			if (!string.IsNullOrEmpty(mAndroidAppUrl))
				Application.OpenURL(mAndroidAppUrl);
		});
		mPopup.AddAction(decline, null);
		mPopup.AddAction(remind, null);
	}

	public void SetAppleId(string appleId)
	{
	}

	public void SetAndroidAppUrl(string url)
	{
		mAndroidAppUrl = url;
	}

	public void Show()
	{
		mPopup.Show();
	}
}

public static class MNP
{
	public static void ShowPreloader(string title, string message)
	{
		Console.WriteLine("[Preloader] shown");
	}

	public static void HidePreloader()
	{
		Console.WriteLine("[Preloader] hidden");
	}
}

/// <summary>
/// Host hook: the dialogs that are shown and not yet answered, and a way to answer one.
/// </summary>
public static class NativeDialogHost
{
	private class Dialog
	{
		public string Line;
		public List<KeyValuePair<string, Action>> Actions;
	}

	private static readonly List<Dialog> sOpen = new List<Dialog>();

	/// <summary>One line per open dialog, oldest first: "Title — message [Button] [Button]".</summary>
	public static IList<string> Open
	{
		get { return sOpen.ConvertAll(d => d.Line).AsReadOnly(); }
	}

	internal static void Add(string title, string message, List<KeyValuePair<string, Action>> actions)
	{
		string line = title + " — " + message;
		foreach (KeyValuePair<string, Action> a in actions)
			line += " [" + a.Key + "]";
		sOpen.Add(new Dialog { Line = line, Actions = new List<KeyValuePair<string, Action>>(actions) });
		Console.WriteLine("[Dialog] " + line);
	}

	/// <summary>Answers the latest open dialog that has a button with this text and runs its action.</summary>
	public static bool Pick(string buttonText)
	{
		for (int i = sOpen.Count - 1; i >= 0; i--)
		{
			foreach (KeyValuePair<string, Action> a in sOpen[i].Actions)
			{
				if (a.Key != buttonText)
					continue;
				sOpen.RemoveAt(i);
				if (a.Value != null)
					a.Value();
				return true;
			}
		}
		return false;
	}
}
