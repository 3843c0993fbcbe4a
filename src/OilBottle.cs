/*
 * Shows progress toward a required oil amount as a floored percentage and as the clipped height of
 * a sprite.
 */
using UnityEngine;

using Cydalor.Core.Utility;
using Cydalor.Core;

public class OilBottle : CoreBehaviour {
    public tk2dTextMesh percentText;
    public tk2dClippedSprite oilLevelSprite;

    public void SetOilRequirements(float oilAmountRequired, float currentOil)
    {
        // Capping at the requirement keeps the value at 100% at most; for example, 30 of 40 shows
        // 75%.
        if (currentOil > oilAmountRequired)
        {
            currentOil = oilAmountRequired;
        }
        float percent = currentOil / oilAmountRequired;
        percentText.text = string.Format("{0}%", Mathf.FloorToInt(percent * 100));

        Rect clipRect = oilLevelSprite.ClipRect;
        clipRect.height = Mathf.Clamp01(percent);
        oilLevelSprite.ClipRect = clipRect;
    }
}
