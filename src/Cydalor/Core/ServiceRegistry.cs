/*
 * Maps a service type to one registered instance. The key is the type argument T, not the
 * instance's runtime type, so a service is found only under the type it was registered with.
 * Getting a missing type or registering a type twice throws. Unregistering a missing type does
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace Cydalor.Core
{
	//This is a helper class to store a collection of services.
	internal class ServiceRegistry : Singleton<ServiceRegistry>
	{
		private Dictionary<Type, BaseService> registeredServices = new Dictionary<Type, BaseService>();

		public ServiceRegistry()
		{
		}

		public T GetRegisteredService<T>() where T : BaseService
		{
			Type type = typeof(T);

			if (IsServiceRegistered<T>() == false)
			{
				throw new ApplicationException("Services.ServiceNotRegistered", string.Format("Service of type {0} is not registered.", type.ToString()));
			}
			// The as cast yields null if the stored object is not a T.
			return registeredServices[type] as T;
		}

		public void RegisterService<T>(BaseService service) where T : BaseService
		{
			Type type = typeof(T);
			if (IsServiceRegistered<T>())
			{
				throw new ApplicationException("Services.ServiceAlreadyRegistered", string.Format("Service of type {0} is already registered.", type.ToString()));
			}
			
			registeredServices[type] = service;
		}

		public void UnregisterService<T>() where T : BaseService
		{
			if (IsServiceRegistered<T>())
			{
				Type type = typeof(T);
				registeredServices.Remove(type);
			}
		}

		public bool IsServiceRegistered<T>() where T : BaseService
		{
			return registeredServices.ContainsKey(typeof(T));
		}
	}
}
