/*
 * A base MonoBehaviour that gives each GameObject one event dispatcher, shared by all its
 * CoreBehaviour components. Awake adds a reference for the GameObject in GameObjectDataRegistry,
 * then reuses the stored dispatcher or stores a new one. OnDestroy drops the reference, and the
 * dispatcher entry goes when the last reference does. Subclasses that override these methods must
 * call the base.
 */
using UnityEngine;
using Cydalor.Core.Event;

namespace Cydalor.Core
{
	public class CoreBehaviour : MonoBehaviour
	{
		private EventDispatcher mEventDispatcher;
		
		protected virtual void Awake()
		{
			Singleton<GameObjectDataRegistry>.Instance.AddGameObjectReference(gameObject.GetInstanceID());
			// The key is the GameObject's instance id, so a second component on the same object
			// finds the dispatcher the first one stored.
			mEventDispatcher = Singleton<GameObjectDataRegistry>.Instance.GetGameObjectData<EventDispatcher>(gameObject.GetInstanceID(), "EventDispatcher");

			if(mEventDispatcher == null)
			{
				mEventDispatcher = new EventDispatcher();
				Singleton<GameObjectDataRegistry>.Instance.SetGameObjectData<EventDispatcher>(gameObject.GetInstanceID(), "EventDispatcher", mEventDispatcher);
			}
		}
		
		protected virtual void Start() 
		{

		}
		
		protected virtual void OnEnable()
		{

		}

		protected virtual void OnDisable()
		{

		}
		
		protected virtual void OnDestroy()
		{
			Singleton<GameObjectDataRegistry>.Instance.RemoveGameObjectReference(gameObject.GetInstanceID());
		}
		
		protected virtual void Update()
		{

		}

		public EventDispatcher GetEventDispatcher()
		{
			return mEventDispatcher;
		}

		public Context GetContext()
		{
			return Singleton<Context>.Instance;
		}
	}
}
