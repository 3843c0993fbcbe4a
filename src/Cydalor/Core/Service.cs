/*
 * Base types for app-wide services. Create builds a GameObject carrying T that persists across
 * scene loads. Activate registers the service in the context under T, and Deactivate unregisters
 * it and destroys its GameObject.
 */
using UnityEngine;

namespace Cydalor.Core
{
	public abstract class BaseService : CoreBehaviour
	{
		public abstract void Activate();
		public abstract void Deactivate();
	}

	public class Service<T> : BaseService where T : BaseService
	{
		public Service()
		{

		}

		public static T Create()
		{
			GameObject gameObject = new GameObject(typeof(T).ToString());
			DontDestroyOnLoad(gameObject);
			return gameObject.AddComponent<T>() as T;
		}

		public override void Activate()
		{
			// Activating twice throws, because the registry refuses a second service for T.
			GetContext().RegisterService<T>(this);
		}

		public override void Deactivate()
		{
			GetContext().UnregisterService<T>();
			Destroy(gameObject);
		}
	}
}
