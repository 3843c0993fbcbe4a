/*
 * A singleton kept across scene loads. It tracks the current Scene (which each AppFlow's Awake
 * sets through OnSceneWasLoaded), the name of the scene just left, and the arguments for the next
 * scene.
 */
using System.Collections.Generic;

public class SceneManager : SingletonBehaviour<SceneManager>
{
	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void GoToScene(string scene)
	{
		if (CurrentScene() != null)
		{
			comingFromScene = CurrentScene().Name;
		}

		UnityEngine.Application.LoadLevel(scene);
	}

	public void GoToScene(string scene, Dictionary<string, object> additionalData)
	{
		// Arguments are replaced only by the overloads that take them, so a plain GoToScene leaves
		// the last arguments in place for the next scene.
		mAdditionalData = additionalData;
		GoToScene(scene);
	}

	public void ReloadCurrentScene()
	{
		GoToScene(CurrentScene().Name);
	}

	public void ReloadCurrentScene(Dictionary<string, object> additionalData)
	{
		GoToScene(CurrentScene().Name, additionalData);
	}

	public Scene CurrentScene()
	{ 
		return currentScene;
	}

	public string PreviousSceneId()
	{
		return comingFromScene;
	}

	private Dictionary<string, object> mAdditionalData;

	public Dictionary<string, object> GetSceneArguments()
	{
		return this.mAdditionalData;
	}

	private string comingFromScene;
	private Scene currentScene;

	public void OnSceneWasLoaded(AppFlow flow)
	{
		currentScene = new Scene(UnityEngine.Application.loadedLevelName, flow);
	}

	public void OnSceneWasUnloaded(AppFlow flow)
	{
		
	}
}
