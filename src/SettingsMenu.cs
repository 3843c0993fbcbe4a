/*
 * Closes settings and, once hiding finishes, shows the play screen.
 */
using Cydalor.Core.UI;
using UnityEngine;
using Cydalor.Core.Utility;

public class SettingsMenu : UIMenu {

	

	public void CloseSettingsMenu() {
		UIManager.Main.HideMenu<SettingsMenu>(() => {
			UIManager.Main.ShowMenu<PlayScreenMenu>();
		});
	}
}
