/*
 * Base behaviour for the object that controls a scene. On Awake it registers itself with the
 * project's SceneManager singleton as the current scene, and if the app has not yet passed through
 * Boot it sends the player there. On each Unity scene load it calls OnEnteredScene with the
 * previous scene name and the stored arguments. On destroy it calls OnExitedScene once the app is
 * initialized.
 */
using System.Collections.Generic;
using Cydalor.Core;
using Cydalor.Core.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppFlow : CoreBehaviour
{
	public AppFlow() {}

	/// <summary>
	/// Static, so it survives scene changes. It is set in the first Awake whose scene is named
	/// Boot, and from then on no flow redirects.
	/// </summary>
	public static bool initializedApp = false;

	protected override void Awake()
	{
		base.Awake();

		SingletonBehaviour<SceneManager>.Main.OnSceneWasLoaded(this);
		// Removing the handler before adding it keeps a single subscription even if Awake runs
		// again.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= HandleSceneLoaded;
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += HandleSceneLoaded;

		// HACK to make sure we always boot properly
		if (!initializedApp && SingletonBehaviour<SceneManager>.Main.CurrentScene().Name != "Boot")
		{
			Logger.Log("Beginning from flow other than Boot. Reinitializing App.");
			SingletonBehaviour<SceneManager>.Main.GoToScene("Boot");
		}
		else
		{
			initializedApp = true;
		}
	}
	
	private void HandleSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode loadSceneMode)
	{
		this.OnEnteredScene(SingletonBehaviour<SceneManager>.Main.PreviousSceneId(), SingletonBehaviour<SceneManager>.Main.GetSceneArguments());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		SingletonBehaviour<SceneManager>.Main.OnSceneWasUnloaded(this);
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= HandleSceneLoaded;

		if (initializedApp)
			OnExitedScene();
	}
	
	public virtual void OnEnteredScene(string comingFrom, Dictionary<string, object> additionalData) {}
	public virtual void OnExitedScene() {}
}

public class Scene
{
	public string Name;
	public AppFlow Flow;
	private VarDictionary mVarDictionary;

	public Scene(string aName, AppFlow aFlow)
	{
		this.Name = aName;
		this.Flow = aFlow;
		this.mVarDictionary = new VarDictionary();
	}

	public T GetVar<T>(string key)
	{
		return this.mVarDictionary.GetVar<T>(key);
	}

	public void SetVar<T>(string key, T value)
	{
		this.mVarDictionary.SetVar<T>(key, value);
	}

}
