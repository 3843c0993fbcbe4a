/*
 * Runs the app's boot sequence and moves to the "Game" scene once every required subsystem has
 * finished. Start launches two coroutines side by side: the splash screens, and a chain that loads
 * config, signs in to social services, loads player data, then sets up purchases and ads. Each
 * branch sets its own completion flag and calls AttemptToEnterGame. That method returns until all
 * four required flags are set, so whichever branch finishes last triggers the scene change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cydalor.Core.Ads;
using Cydalor.Core.Async;
using Cydalor.Core.UI;

public class LoadingFlow : AppFlow
{
    [SerializeField] private TextAsset configAsset; 

    /// <summary>
    /// Holds deferred work. Update flushes it every frame, so queued callbacks run from Update
    /// instead of inside the event that raised them.
    /// </summary>
    private ActionQueue _actionQueue = new ActionQueue();
	
	private bool adsInitialized = false;
	private bool splashScreenFinished = false;
	private bool purchasingInitialized = false;
	private bool playerConfigInitialized = false;
	/// <summary>
	/// Set after sign-in and logged, but AttemptToEnterGame does not wait on it.
	/// </summary>
	private bool socialGameServicesInitialized = false;

	protected override void Start ()
	{
		base.Start();
		
		Logger.Log("[LoadingFlow] Beginning Loading Flow");
		
		// START SPLASH
		StartCoroutine("_StartSplashScreens");
		StartCoroutine(InitPhase1());
	}

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // Runs any action queued by the PlayerConfig load callback, which is how InitPhase2
        // eventually starts.
        _actionQueue.Flush();
    }

    IEnumerator InitPhase1()
    {
        float startTime = Time.realtimeSinceStartup;
        UnityEngine.Debug.LogFormat("Init Phase 1");
        yield return new WaitForSeconds(0.5f);
        // The config must be loaded here, before the TrialModeEnabled lookup below reads from it.
        AppConfig.Initialize(configAsset);

        if (AppConfig.Get<bool>("General.TrialModeEnabled", false) == true)
        {
            BuildConfig.SetIsTrial(Platform.Main.IsTrialMode());
        }
        else
        {
            BuildConfig.SetIsTrial(false);
        }

        Platform.Init();

        SingletonBehaviour<SocialGameServices>.Create();
        SocialGameServices.Main.Init();
        
		// A stored value of 0 (or no key) means an interactive sign-in; any other value requests a
		// silent one.
		bool silentlyLogin = ((PlayerPrefs.GetInt("RequestedUserSignIn", 0) == 0) ? false : true);
		SocialGameServices.Main.SignIn(
			delegate (bool success)
			{
                startTime = Time.realtimeSinceStartup;
				socialGameServicesInitialized = true;
				
				//Load player and game data including settings here in the loading phase
				PlayerConfig.LoadComplete += delegate
				{
					_actionQueue.QueueAction(
						delegate
						{
							// Setting the event to null removes every subscriber, this one
							// included, so a later load cannot start InitPhase2 again.
							PlayerConfig.LoadComplete = null;
							playerConfigInitialized = true;

							InitPhase2();
						});
				};
				PlayerConfig.Load();			
			}
			, silentlyLogin
		);
    }

    void InitPhase2()
    {
        //INIT IN APP PURCHASES FOR MOBILE
        SingletonMonoBehaviour<PurchaseManager>.Create();
        PurchaseManager.Main.purchaseManagerInitialized += PurchaseManagerInitialized;
        // Success and failure share one handler, so purchasing counts as done either way and the
        // boot is never blocked.
        PurchaseManager.Main.purchaseManagerFailedToInitialize += PurchaseManagerInitialized;
        PurchaseManager.Main.Init();

        //INIT ADVERTISING MANAGER

        AdManager.Main.RegisterAdProvider(new AdinCubeAdProvider(), "AdinCube");
		
		// Every ad outcome ends here: init failure, preload success or failure, or ads turned off.
		// Ads therefore never stop the game from starting.
		Action finishAdInit = 
			delegate
			{
				adsInitialized = true;
				AttemptToEnterGame();
			};
		
		SingletonBehaviour<AdManager>.Create();
		AdManager.Main.Init (
			delegate
			{
                // When ads are off, nothing is preloaded and setup finishes at once.
                if (PlayerConfig.Get<bool>("AdsEnabled", true) == true)
				{
					
					AdManager.Main.PreloadAd(AdTypes.Interstitial);
					
					AdManager.Main.PreloadAd(AdTypes.Boot,
						delegate 
						{
							finishAdInit();
						},
						delegate
						{
							finishAdInit();
						});
				}
				else
				{
					finishAdInit();
				}
			},
			delegate
			{
				finishAdInit();
			}
		);
    }

    void PurchaseManagerInitialized()
    {
        // Both subscriptions are removed first, so a second notification cannot register the
        // handlers twice or call AttemptToEnterGame again.
        PurchaseManager.Main.purchaseManagerInitialized -= PurchaseManagerInitialized;
        PurchaseManager.Main.purchaseManagerFailedToInitialize -= PurchaseManagerInitialized;
		RegisterPurchaseHandlers();
		purchasingInitialized = true;
		AttemptToEnterGame();
    }

    void PurchaseManagerInitializeFailed()
    {
		PurchaseManager.Main.purchaseManagerInitialized -= PurchaseManagerInitialized;
        PurchaseManager.Main.purchaseManagerFailedToInitialize -= PurchaseManagerInitialized;
		purchasingInitialized = true;
		AttemptToEnterGame();
    }

    void RegisterPurchaseHandlers()
    {
        //REGISTER PURCHASES THAT CAN BE MADE
        PurchaseManager.Main.RegisterPurchaseHandler(new RemoveAdsHandler(), "RemoveAdsHandler");
        PurchaseManager.Main.RegisterPurchaseHandler(new PurchasePlayerHandler(), "PurchasePlayerHandler");
        PurchaseManager.Main.RegisterPurchaseHandler(new PurchaseThemeHandler(), "PurchaseThemeHandler");
    }
	
	IEnumerator _StartSplashScreens()
	{
		// Waits for the whole splash sequence to finish before it stops the splash screens and
		// marks this branch done.
		yield return StartCoroutine(SplashScreenManager.Main.RunSplashScreens());
        SplashScreenManager.Main.StopAll();
		splashScreenFinished = true;
		AttemptToEnterGame();
	}

    void AttemptToEnterGame()
    {
        // Each branch calls this method when it completes, and every caller except the last one
        // returns here.
        if (!splashScreenFinished || !purchasingInitialized || !adsInitialized || !playerConfigInitialized)
        {
            return;
        }

        Logger.Log("Attempting to enter game:\n" +
                    "splashScreenFinished[" + splashScreenFinished + "]\n" +
                    "purchasingInitialized[" + purchasingInitialized + "]\n" +
                    "adsInitialized[" + adsInitialized + "]\n" +
                    "playerConfigInitialized[" + playerConfigInitialized + "]\n" +
                    "socialGameServicesInitialized[" + socialGameServicesInitialized + "]");

        UnityEngine.Debug.Log(Time.realtimeSinceStartup);

        // Counts app launches that reached the game. For example, a stored value of 3 becomes 4.
        int appBootCount = PlayerConfig.Get<int>("AppBootCount", 0);
        appBootCount++;
        PlayerConfig.Set<int>("AppBootCount", appBootCount);

        SceneManager.Main.GoToScene("Game");
    }
}
