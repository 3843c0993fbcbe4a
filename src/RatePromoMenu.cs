/*
 * Records that the player has rated, opens the platform review UI and hides itself; Close alone
 * records nothing.
 */
using UnityEngine;
using Cydalor.Core.UI;
using Cydalor.Core.Utility;

public class RatePromoMenu : UIMenu
{
    public RatePromoMenu()
    {

    }


    public void Rate()
    {
        PlayerConfig.Set<bool>("HasRatedGame", true);
        Platform.Main.ShowReviewUI();
        Close();
    }

    public void Close()
    {
        UIManager.Main.HideMenu<RatePromoMenu>();
    }
}
