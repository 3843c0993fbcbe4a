using Xunit;

/// <summary>
/// One test per job of the plan: each plays the built game from its start on its own saved data and
/// seed (the seed fixes the caves, so the hold times below land where the comments say).
/// </summary>
public class JobsTests
{
	/// <summary>
	/// Every fresh save opens the tutorial on its first play, so scripts that need a normal run
	/// begin with these commands. The wait matters because CloseTutorial is not yet open right
	/// after PlayGame, as Job05 checks.
	/// </summary>
	static readonly string[] FinishTutorial = { "click PlayGame", "wait 6", "click CloseTutorial" };

	/// <summary>
	/// What the first look after marker printed.
	/// </summary>
	static string LookAfter(string output, string marker)
	{
		// If the marker is absent, IndexOf gives -1 and Substring throws, so a missing marker
		// fails the test rather than matching elsewhere.
		string rest = output.Substring(output.IndexOf(marker));
		// "> look\n" is 7 characters, so the returned text begins at the first line printed by
		// that look, which StartsWith assertions then compare against a menu name.
		return rest.Substring(rest.IndexOf("> look\n") + 7);
	}

	/// <summary>
	/// Joins the pieces in order into one command array; FinishTutorial's 3 commands plus a
	/// 5-command array give 8 commands.
	/// </summary>
	static string[] Script(params string[][] parts)
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, p => p));
	}

	[Fact]
	public void Job01_BootReachesTheMainMenuAndCountsLaunches()
	{
		// The second Play runs on the same folder, so a saved AppBootCount of "2" shows the launch
		// count was kept across both runs.
		using var game = new GameRun(11);
		string output = game.Play("look", "quit");
		Assert.Contains("[Social] Signed in", output);
		Assert.Contains("[PlayScreenMenu]", output);
		Assert.Contains("PlayGame", output);
		game.Play("quit");
		Assert.Contains("\"AppBootCount\":\"2\"", game.Saved());
	}

	[Fact]
	public void Job02_ARunScoresOilEndsOnAMissAndKeepsTheBest()
	{
		// The seed fixes the caves, so each hold length decides where the straw's tip ends; after
		// the miss, the restart must show a score of 1 while the best of 2 is kept, and a later
		// run's main menu still reports it.
		using var game = new GameRun(1);
		string output = game.Play(Script(FinishTutorial, new[] {
			"hold 0.46", "look",                   // small cave, tip by its bottom: perfect
			"wait 3", "hold 0.1", "wait 3", "look", // short of the next cave: game over
			"click RestartGame", "wait 1", "hold 1.25", "look", "quit" }));   // large cave, in its oil
		Assert.Contains("Score: 2 | BestToday: 2 | BestEver: 2 | Perfect: PERFECT!", output);
		Assert.Contains("[GameOverMenu]\n  texts: Score: 2 | BestToday: 2 | BestEver: 2", output);
		Assert.Contains("Score: 1 | BestToday: 2 | BestEver: 2", output);
		Assert.Contains("best ever 2", game.Play("look", "quit"));
	}

	[Fact]
	public void Job03_GameOverSharesRestartsAndReturnsToTheMenu()
	{
		// The first look follows a miss, and the checks below cover the ad, the promo menu,
		// sharing a score of 0, the leaderboard, and which screen follows restart, back and
		// GoToMainMenu.
		using var game = new GameRun(3);
		string output = game.Play(Script(FinishTutorial, new[] {
			"wait 50", "hold 0.1", "wait 2", "look",
			"click ShareGame", "click ShowLeaderboard", "click RestartGame", "look",
			"hold 0.1", "wait 3", "back", "look",
			"click PlayGame", "hold 0.1", "wait 3", "click RestartGame", "hold 0.1", "wait 3", "look",
			"click GoToMainMenu", "wait 1", "look", "quit" }));
		Assert.Contains("interstitial shown", output);
		Assert.Contains("[OilHunt2PromoMenu]", output);
		Assert.Contains("[Share] I drank oil from 0 caves", output);
		Assert.Contains("[Social] Leaderboard", output);
		// The game prints "clicked Menu/Button" for each accepted click, so the marker pins the
		// look that followed this restart.
		Assert.StartsWith("[GameUIMenu]", LookAfter(output, "clicked GameOverMenu/RestartGame"));
		Assert.Contains("[StorePromoMenu]\n  texts: Title: Get the", output);
		// The first back in the script comes after a restarted run's miss, and it must land on the
		// main menu.
		Assert.StartsWith("[PlayScreenMenu]", LookAfter(output, "> back"));
		Assert.StartsWith("[PlayScreenMenu]", LookAfter(output, "> click GoToMainMenu"));
	}

	[Fact]
	public void Job04_AVideoContinuesTheRun()
	{
		// Shares seed 3 with Job07, so the same two holds reach the same two caves and the portal;
		// after the third cave and a miss, a completed rewarded video must resume play with the
		// score of 3 intact.
		using var game = new GameRun(3);
		string output = game.Play(Script(FinishTutorial, new[] {
			"hold 0.75", "wait 3", "hold 0.4", "wait 6",          // two caves, then into the portal
			"hold 0.1", "wait 2", "click SkipHeavenRetry", "wait 6",
			"hold 0.8", "wait 3", "hold 0.1", "wait 3", "look",   // a third cave, then a miss
			"click ContinueGame", "wait 3", "look", "quit" }));
		Assert.Contains("[ContinueGameMenu]", output);
		Assert.Contains("rewarded video completed", output);
		Assert.StartsWith("[GameUIMenu]\n  texts: Score: 3 |", LookAfter(output, "> click ContinueGame"));
	}

	[Fact]
	public void Job05_TheFirstPlayIsTheTutorial()
	{
		// Clicking CloseTutorial straight away must be refused while the help reads HOLD; after
		// five seconds it reads RELEASE and closing leads into the game. The second Play checks
		// that settings can reopen the tutorial on the same save.
		using var game = new GameRun(5);
		string output = game.Play("click PlayGame", "look", "click CloseTutorial", "look", "wait 5", "look", "click CloseTutorial", "look", "quit");
		Assert.Contains("[TutorialMenu]\n  texts: Help: HOLD", output);
		Assert.Contains("No open button \"CloseTutorial\"", output);
		Assert.Contains("Help: RELEASE", output);
		Assert.StartsWith("[GameUIMenu]", LookAfter(output, "clicked TutorialMenu/CloseTutorial"));
		output = game.Play("click OpenSettingsMenu", "click ShowTutorial", "look", "quit");
		Assert.StartsWith("[TutorialMenu]", LookAfter(output, "clicked SettingsMenu/ShowTutorial"));
	}

	[Fact]
	public void Job06_ALevelUpUnlocksAWorldAndTheSelectorSellsTheNext()
	{
		using var game = new GameRun(1);
		string output = game.Play(Script(FinishTutorial, new[] {
			"hold 0.42", "look", "wait 3", "hold 0.95", "wait 6",  // enough oil for a level
			"hold 0.1", "wait 2", "click SkipHeavenRetry", "wait 6", "hold 0.1", "wait 3", "look",
			"click PageThemeForward", "look", "click RestartGame", "click PurchaseLockedTheme", "popup Ok",
			"click PageThemeBack", "click RestartGame", "wait 2", "look", "quit" }));
		Assert.Contains("Oil: 50%", output);
		Assert.Contains("New: NEW | World: [levelselect_sand]", output);
		Assert.Contains("Locked: LOCKED | World: [levelselect_snow]", output);
		Assert.Contains("No open button \"RestartGame\"", output);
		Assert.Contains("Purchase Error", output);
		// LastIndexOf confines the check to the screen printed by the final look.
		Assert.Contains("world Sand", output.Substring(output.LastIndexOf("> look")));
	}

	[Fact]
	public void Job07_HeavenWinsACharacterOrOffersARetry()
	{
		// Two misses in heaven each take a rewarded video and a retry; the output must never
		// contain "No ad request in progress", and after the reward is used the final screen must
		// show neither heaven nor the Digger character.
		using var game = new GameRun(3);
		string output = game.Play(Script(FinishTutorial, new[] {
			"hold 0.75", "look", "wait 3", "hold 0.4", "wait 6",
			"hold 0.1", "wait 2", "look", "click HeavenRetry", "wait 2",   // a miss, a video, a retry
			"hold 0.1", "wait 2", "click HeavenRetry", "wait 2",           // and once more
			"hold 1.4", "wait 2", "look", "click CloseRewardMenuAndUseReward", "wait 6", "look", "quit" }));
		Assert.Contains("portal: ", output);
		Assert.Contains("[HeavenRetryMenu]", output);
		Assert.Contains("rewarded video completed", output);
		Assert.DoesNotContain("No ad request in progress", output);
		Assert.Contains("PlayWith: Play with the", output);
		string last = output.Substring(output.LastIndexOf("> look"));
		Assert.DoesNotContain("in heaven", last);
		Assert.DoesNotContain("character Digger", last);
	}

	[Fact]
	public void Job08_TheStoreSellsLockedCharactersAndUsesUnlockedOnes()
	{
		// The store list has six tiles and the first one is usable; the second is locked and its
		// purchase fails, so choosing the first again closes the store back to the main menu.
		using var game = new GameRun(8);
		string output = game.Play("click OpenStore", "look", "swipe left", "look", "click ChooseItem", "popup Ok",
			"swipe right", "click ChooseItem", "wait 2", "look", "quit");
		Assert.Contains("list: tile 1 of 6 (swipe left|right), its character moves", output);
		Assert.Contains("ChooseItem \"Use\"", output);
		Assert.Contains("list: tile 2 of", output);
		Assert.Contains("Purchase Error", output);
		Assert.StartsWith("[PlayScreenMenu]", LookAfter(output, "> wait 2"));
	}

	[Fact]
	public void Job09_RemovingAdsAndRestoringAnswerUnpaid()
	{
		// Without a paid answer from the store, restoring still reports success but RemoveAds is
		// declined, its button keeps its price and no AdsEnabled False setting is saved.
		using var game = new GameRun(9);
		string output = game.Play("click OpenSettingsMenu", "click RestorePurchases", "look", "click Ok",
			"click CloseSettingsMenu", "click OpenStore", "click RemoveAds", "look", "quit");
		Assert.Contains("Message: Your purchases have been restored.", output);
		Assert.Contains("RemoveAds for $0.99: declined", output);
		Assert.Contains("RemoveAds \"$0.99\"", output.Substring(output.LastIndexOf("> look")));
		Assert.DoesNotContain("\"AdsEnabled\":\"False\"", game.Saved());
	}

	[Fact]
	public void Job10_TheMainMenuMutesRatesShowsAndAsksBeforeExit()
	{
		// No quit command ends this script: answering Yes to the exit dialog ends the game, so the
		// output must end with the quit line, and the mute chosen here must still show in the next
		// run.
		using var game = new GameRun(10);
		string output = game.Play("click MuteGame", "click OpenSettingsMenu", "click RateGame", "popup Later",
			"click CloseSettingsMenu", "click ShowAchievements", "click ShowLeaderboard", "back", "popup No", "look",
			"back", "popup Yes", "look");
		Assert.Contains("MuteGame [SoundOff]", output);
		Assert.Contains("[Dialog] Rate Us", output);
		Assert.Contains("[Social] Achievements", output);
		Assert.Contains("[Social] Leaderboard", output);
		Assert.Contains("[Dialog] Exit", output);
		Assert.EndsWith("The game quit.\n", output);
		Assert.Contains("MuteGame [SoundOff]", game.Play("look", "quit"));
	}

	[Fact]
	public void Job11_SavedDataSurvivesARestart()
	{
		using var game = new GameRun(1);
		// Muting before the tutorial and drinking from two caves must leave Muted and the Sand
		// unlock in the saved files; the next run keeps the mute and a best of 3, and PlayGame
		// then skips the tutorial.
		game.Play(Script(new[] { "click MuteGame" }, FinishTutorial, new[] { "hold 0.42", "wait 3", "hold 0.95", "wait 3", "quit" }));
		string saved = game.Saved();
		Assert.Contains("\"Muted\":\"True\"", saved);
		Assert.Contains("\"ThemeUnlocked_Sand\":\"True\"", saved);
		string output = game.Play("look", "click PlayGame", "look", "quit");
		Assert.Contains("MuteGame [SoundOff]", output);
		Assert.Contains("best ever 3", output);
		Assert.StartsWith("[GameUIMenu]", LookAfter(output, "clicked PlayScreenMenu/PlayGame"));
	}

	[Fact]
	public void Job12_ASavedGameFromVersion1GetsTheLegacyBonus()
	{
		using var game = new GameRun(1);
		// The save is written before the game's first launch on this folder and holds only
		// RequestedUserSignIn in the Ints group; the test expects five characters and five worlds
		// to be unlocked from it, while Moon stays locked.
		System.IO.File.WriteAllText(System.IO.Path.Combine(game.DataPath, "PlayerPrefs.json"),
			"{\"Ints\":{\"RequestedUserSignIn\":1},\"Floats\":{},\"Strings\":{}}");
		Assert.StartsWith("[PlayScreenMenu]", LookAfter(game.Play("look", "quit"), "> look"));
		string saved = game.Saved();
		foreach(string player in new[] { "Miner", "Driller", "Cowboy", "Robot", "Santa" })
			Assert.Contains("\"PlayerUnlocked_" + player + "\":\"True\"", saved);
		foreach(string world in new[] { "Sand", "Snow", "Forest", "Beach", "Swamp" })
			Assert.Contains("\"ThemeUnlocked_" + world + "\":\"True\"", saved);
		Assert.DoesNotContain("ThemeUnlocked_Moon", saved);
		Assert.Contains("\"LegacyPlayerBonus\": 1", saved);
		Assert.Contains("\"LegacyThemeBonus\": 1", saved);
	}
}

/// <summary>
/// Job 9's paid path, in this process: the test makes the app store answer paid.
/// </summary>
public class JobsPaidTests
{
	[Fact]
	public void Job09_APaidRemoveAdsDisablesAdsAndHidesItsButtons()
	{
		// Unlike the other jobs, this boots the game's scenes in the test process on its own
		// temporary folder, stepping at most 900 frames and stopping early once the main menu is
		// open.
		string data = System.IO.Directory.CreateTempSubdirectory("game-paid-").FullName;
		UnityEngine.EngineHost.Reset();
		UnityEngine.EngineHost.PersistentDataPath = data;
		GameScenes.Register();
		UnityEngine.EngineHost.LoadScene("Boot");
		for(int i = 0; i < 900 && !Look.MainMenuOpen(); i++)
			UnityEngine.EngineHost.Step();
		try
		{
			// AnswerPaid is static and shared with other tests in this process, so it is set
			// inside the try block to make sure the finally block clears it.
			UnityEngine.Purchasing.StandInStore.AnswerPaid = true;
			Assert.StartsWith("clicked", Look.Click("OpenStore"));
			// Forty frames give the store menu time to open, and after RemoveAds the same count
			// gives the purchase time to finish, before the next check.
			for(int i = 0; i < 40; i++)
				UnityEngine.EngineHost.Step();
			Assert.StartsWith("clicked", Look.Click("RemoveAds"));
			for(int i = 0; i < 40; i++)
				UnityEngine.EngineHost.Step();
			// The default of true means a missing key reads as ads on, so only a saved false
			// passes.
			Assert.False(PlayerConfig.Get<bool>("AdsEnabled", true));
			// Naming the menu in the click expects the purchased RemoveAds button to be gone from
			// the open store.
			Assert.StartsWith("No open button", Look.Click("StoreMenu/RemoveAds"));
		}
		finally
		{
			UnityEngine.Purchasing.StandInStore.AnswerPaid = false;
			// Reset runs no messages: disabling every object first takes the game's handlers off
			// the static delegates and dispatchers that the other tests of this process share.
			ProgressionTests.StopServices();
			foreach(UnityEngine.Transform root in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>())
				if(root.parent == null)
					root.gameObject.SetActive(false);
			UnityEngine.EngineHost.Reset();
			System.IO.Directory.Delete(data, true);
		}
	}
}
