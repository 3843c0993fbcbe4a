/*
 * A process-wide singleton that gives code one place to reach the current scene, a global event
 * dispatcher, the service registry and a key-value store. Service calls pass straight through to
 * the ServiceRegistry singleton, so every caller shares one set of registrations. The dispatcher
 * and the variable store belong to this instance.
 */
using Cydalor.Core.Utility;
using Cydalor.Core.Event;

namespace Cydalor.Core
{
	public class Context : Singleton<Context>
	{
		private EventDispatcher				mDispatcher;
		private VarDictionary				mVarDictionary;

		public Context()
		{
			mDispatcher = new EventDispatcher();
			mVarDictionary = new VarDictionary();
		}

		public Scene GetScene()
		{
			return SingletonBehaviour<SceneManager>.Main.CurrentScene();
		}

		public EventDispatcher GetEventDispatcher()
		{
			return mDispatcher;
		}

		public bool IsServiceRegistered<T>() where T : BaseService
		{
			return Singleton<ServiceRegistry>.Instance.IsServiceRegistered<T>();
		}

		/// <summary>
		/// Throws ApplicationException when no service is registered under T.
		/// </summary>
		public T GetService<T>() where T : BaseService
		{
			return Singleton<ServiceRegistry>.Instance.GetRegisteredService<T>();
		}

		public void RegisterService<T>(BaseService service) where T : BaseService
		{
			Singleton<ServiceRegistry>.Instance.RegisterService<T>(service);
		}

		public void UnregisterService<T>() where T : BaseService
		{
			Singleton<ServiceRegistry>.Instance.UnregisterService<T>();
		}

		public T GetVar<T>(string key)
		{
			return mVarDictionary.GetVar<T>(key);
		}

		public void SetVar<T>(string key, T value)
		{
			mVarDictionary.SetVar<T>(key, value);
		}
	}
}
