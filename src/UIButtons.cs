/*
 * Plays a click sound, and any attached animation, whenever the tk2dUIItem on the same object is
 * pressed down.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class UIButtons : MonoBehaviour
{
	public string noDefaultSoundName;
	tk2dUIItem ui;

	void Awake()
	{
		ui = GetComponent<tk2dUIItem>();
	}
	
	/// <summary>
	/// The press handler is attached only while this component is enabled.
	/// </summary>
	private void OnEnable()
	{
		if (ui != null)
		{
			ui.OnDown += OnClick;
		}
	}

	private void OnDisable()
	{
		if (ui != null)
		{
			ui.OnDown -= OnClick;
		}
	}

	public void OnClick()
	{
		// A non-empty name replaces the default UI_Button sound.
		if(noDefaultSoundName.Length > 0)
        {
            MasterAudio.PlaySound(noDefaultSoundName);
        }
		else
        {
			MasterAudio.PlaySound("UI_Button");
		}

		if (GetComponent<Animation>())
        {
			GetComponent<Animation>().Play();
		}
	}
}
