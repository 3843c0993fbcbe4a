/*
 * Drives the tutorial overlay's hand animation and hint text from straw-expanding events, and
 * restarts the game without the main menu when the tutorial is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Cydalor.Core.Event;
using Cydalor.Core.UI;

public class TutorialMenu : UIMenu
{
	public tk2dUIItem quitButton;
	public tk2dTextMesh helpText;
	bool showHelpText;
	
	void OnMenuShow()
	{
		// Quit stays disabled until ActivateQuitButton enables it.
		quitButton.enabled = false;

		// The flag is reset first, so a hold from an earlier show does not flash RELEASE.
		showHelpText = false;
		OnStoppedExpandingStraw();
	}


	/// <summary>
	/// After the first hold, each release shows RELEASE for one second through HelpText.
	/// </summary>
	public void OnStartExpandingStraw()
	{
		EnterState("HandDown");
		helpText.text = "HOLD";
		showHelpText = true;
	}

	public void OnStoppedExpandingStraw()
	{
		EnterState("HandUp");

		if (showHelpText)
			StartCoroutine("HelpText");
	}

	public void CloseTutorial()
	{
		UIManager.Main.HideMenu<TutorialMenu>();

		GetContext().GetEventDispatcher().DispatchEvent(
			new RestartGameEvent { showMainMenu = false });
	}

	public void ActivateQuitButton()
	{
		quitButton.enabled = true;
		EnterState("TutorialQuitButton");
	}

	IEnumerator HelpText()
	{
		helpText.text = "RELEASE";

		yield return new WaitForSeconds(1f);

		helpText.text = string.Empty;
	}
}
