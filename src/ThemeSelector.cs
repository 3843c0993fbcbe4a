/*
 * Theme picker that pages through the world themes from the unlockables service and updates the
 * preview, lock state, buttons, new badge and oil progress for the selected one. OnEnable copies
 * the themes and unlocked flags, and Start selects the gameplay service's current theme.
 * SetLevelTheme reloads the flags, redraws, and for an unlocked theme sets it as the next theme to
 * play. Only the first locked theme can be bought; later locked themes show a plain locked button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cydalor.Core;
using DarkTonic.MasterAudio;

public class ThemeSelector : CoreBehaviour {
    [SerializeField]
    private tk2dSprite levelSprite;
    [SerializeField]
    private GameObject rootOilLevel;
    [SerializeField]
    private tk2dClippedSprite oilLevel;
    [SerializeField]
    private tk2dTextMesh oilTextLevel;
    [SerializeField]
    private GameObject rootLocked;
    [SerializeField]
    private GameObject rootPlayButton;
    [SerializeField]
    private GameObject rootBuyButton;
    [SerializeField]
    private GameObject rootLockedButton;
    [SerializeField]
    private FitTk2dTextLayout buyText;
    [SerializeField]
    private GameObject rootNewBadge;

    /// <summary>
    /// Stays -1 until Start picks a theme.
    /// </summary>
    private int selectedIdx = -1;
    private List<Theme> allThemes;
    private List<bool> unlockedFlags;



    protected override void OnEnable()
    {
        // When the player level service is not registered, loading is skipped and the lists keep
        // whatever they held before.
        if (!GetContext().IsServiceRegistered<PlayerLevelService>())
        {
            return;
        }

        var unlockables = GetContext().GetService<UnlockablesService>();
        allThemes = new List<Theme>(unlockables.WorldThemes);
        unlockedFlags = new List<bool>(unlockables.WorldThemesUnlockedFlags);
    }

    protected override void Start()
    {
        GameplayService gameplay = GetContext().GetService<GameplayService>();
        // Falls back to the first theme when the current one is not in the list.
        int curIdx = allThemes.IndexOf(gameplay.Theme);
        if (curIdx == -1)
        {
            curIdx = 0;
        }

        selectedIdx = curIdx;
        SetLevelTheme(selectedIdx);
    }

    public void PurchaseLockedTheme()
    {
        Theme unlockTheme = allThemes[selectedIdx];
        // The product tag is "Theme" followed by the enum name, the same tag SetLevelTheme uses to
        // look up the price.
        string tag = string.Format("Theme{0}", unlockTheme);
        Platform.Main.ShowActivitySpinner();
        SingletonMonoBehaviour<PurchaseManager>.Main.Purchase(tag,
            (PurchaseItem purchase) =>
            {
                // Redrawing reloads the unlocked flags, so the view reflects any change the
                // purchase made.
                SetLevelTheme(selectedIdx);
                Platform.Main.HideActivitySpinner();
            },
            (PurchaseItem purchase) =>
            {
                Platform.Main.HideActivitySpinner();
            },
            (PurchaseItem purchase, string message) =>
            {
                Platform.Main.ShowSystemMessage("Purchase Error", message, "Ok");
                Platform.Main.HideActivitySpinner();
            });
    }

    /// <summary>
    /// Returns Theme.Any when show is false; otherwise it selects the last unlocked theme and
    /// returns it.
    /// </summary>
    public Theme ShowLastUnlocked(bool show)
    {
        if (!show)
        {
            return Theme.Any;
        }

        UnlockablesService unlocks = GetContext().GetService<UnlockablesService>();
        Theme lastUnlocked = unlocks.LastUnlockedTheme;
        // An index of -1, for a theme missing from the list, is ignored by SetLevelTheme.
        SetLevelTheme(allThemes.IndexOf(lastUnlocked));

        int newUnlockedCount = 0;
		// A stored count that is not negative is raised by one, so the first call stores 1 and the
		// next stores 2.
		if (PlayerConfig.Get<int>("hasUnlockedThemes", 0) >= 0)
        {
            newUnlockedCount = PlayerConfig.Get<int>("hasUnlockedThemes", 0) + 1;
			PlayerConfig.Set<int>("hasUnlockedThemes", newUnlockedCount);
        }

        return lastUnlocked;
    }

    private void SetLevelTheme(int index)
    {
        // Out-of-range indexes, including -1 from a failed lookup, leave the view unchanged.
        if (index < 0 || index >= allThemes.Count)
        {
            return;
        }

        UnlockablesService unlockables = GetContext().GetService<UnlockablesService>();
        unlockedFlags = new List<bool>(unlockables.WorldThemesUnlockedFlags);

        selectedIdx = index;
        Theme nextTheme = allThemes[index];
        // The sprite name is "levelselect_" followed by the lowercase theme name.
        string spriteName = string.Format("levelselect_{0}", nextTheme.ToString().ToLower());
        levelSprite.spriteId = levelSprite.GetSpriteIdByName(spriteName);

        bool isLocked = !unlockedFlags[index];
        // Buy is offered only for the first locked theme. With flags true, true, false, false,
        // index 2 shows the buy button and index 3 the locked button.
        bool showBuy = unlockedFlags.IndexOf(false) == index;

        rootLocked.SetActive(isLocked);
        rootPlayButton.SetActive(!isLocked);
        rootOilLevel.SetActive(!isLocked);

        rootBuyButton.SetActive(isLocked && showBuy);
        rootLockedButton.SetActive(isLocked && !showBuy);

        // The new badge marks unlocked themes that have not been visited yet.
        rootNewBadge.SetActive(!unlockables.IsThemeVisited(nextTheme) && !isLocked);
            
        if (isLocked)
        {
            if (showBuy)
            {
                string tag = string.Format("Theme{0}", nextTheme);
                PurchaseItem productData = SingletonMonoBehaviour<PurchaseManager>.Main.GetProduct(tag);
                buyText.text = (productData != null) ? productData.GetDisplayPrice(buyText.TextMesh.font) : "--";
            }
            return;
        }

        GameplayService gameplay = GetContext().GetService<GameplayService>();
        gameplay.SetNextTheme(nextTheme);

        // The oil bar appears only while some theme is still locked.
        bool showOilLevel = GetContext().GetService<UnlockablesService>().HasLockedThemes;
            
        rootOilLevel.SetActive(showOilLevel);
        if (!showOilLevel)
        {
            return;
        }

        PlayerLevelService playerLevel = GetContext().GetService<PlayerLevelService>();

        // With flags true, true, false, the requirements come from level index 1, one before the
        // first locked theme.
        int levelIdx = unlockedFlags.IndexOf(false) - 1;
        PlayerLevelRequirements requirements = playerLevel.GetLevelRequirements(levelIdx);
        // The text uses the raw ratio, so 1.5 shows 150%, while the bar height below is clamped to
        // at most 1.
        float percent = playerLevel.GetCurrentOilAmount() / requirements.OilRequired;
        oilTextLevel.text = string.Format("{0}%", Mathf.FloorToInt(percent * 100));

        Rect clipRect = oilLevel.ClipRect;
        clipRect.height = Mathf.Clamp01(percent);
        oilLevel.ClipRect = clipRect;
    }

    public void PageThemeBack()
    {
        PageTheme(-1);
    }

    public void PageThemeForward()
    {
        PageTheme(1);
    }

    public void PageTheme(int page)
    {
        // Paging stops at either end of the list instead of wrapping around.
        int targetIdx = selectedIdx + page;
        if (targetIdx < 0 || targetIdx >= allThemes.Count)
        {
            return;
        }
        SetLevelTheme(targetIdx);
    }
}
