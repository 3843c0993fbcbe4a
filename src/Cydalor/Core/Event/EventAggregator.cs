/*
 * Publish-subscribe by type: Subscribe wraps a callback in an EventHandle stored in a list keyed
 * by the generic event type, and DispatchEvent calls every handle in that list in subscription
 * order. Lookup uses the compile-time T, so dispatching a derived event as a base type reaches
 * only base-type subscribers.
 */
using System;
using System.Collections.Generic;

namespace Cydalor.Core.Event {
	public class Event {
	}

	public class EventHelper<T> 
		: Event 
		where T
		: Event {
	}

    public abstract class BaseEventHandle {
        public abstract void Dispatch(Event evt);
    }

	public class EventHandle<T> 
		: BaseEventHandle
		where T 
		: Event {

		public Action<T> eventAction;

        /// <summary>
        /// The cast uses as, so an event of another type reaches the callback as null.
        /// </summary>
        public override void Dispatch(Event evt) {
            eventAction(evt as T);
        }
	}

    public class EventDispatcher {

        private Dictionary<Type, List<BaseEventHandle>> eventHandlers = 
            new Dictionary<Type, List<BaseEventHandle>>();

		public void DispatchEvent<T>(T evt) where T : Event { 
			Type type = typeof(T);
			if (eventHandlers.ContainsKey(type)) {
				List<BaseEventHandle> handles = eventHandlers[type];
				foreach (BaseEventHandle handle in handles) {
					handle.Dispatch(evt);
				}
			}
		}

		public EventHandle<T> Subscribe<T>(Action<T> eventAction) where T : Event {
			EventHandle<T> eventHandle = new EventHandle<T>();
			eventHandle.eventAction = eventAction;

            Type type = typeof(T);
			if (!eventHandlers.ContainsKey(type)) {
                eventHandlers.Add(type, new List<BaseEventHandle>());
			}
			List<BaseEventHandle> handles = eventHandlers[type];
			handles.Add(eventHandle);

			return eventHandle;
		}

		/// <summary>
		/// Needs the handle returned by Subscribe; removal is by reference, and the emptied list
		/// stays in the map.
		/// </summary>
		public void Unsubscribe<T>(EventHandle<T> handle) where T : Event { 
			Type type = typeof(T);
			if (eventHandlers.ContainsKey(type)) {
                eventHandlers[type].Remove(handle);
			}
		}

	}
}
