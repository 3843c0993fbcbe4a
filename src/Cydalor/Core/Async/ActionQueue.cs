using System;
using System.Collections.Generic;

namespace Cydalor.Core.Async
{
	/// <summary>
	/// Implementation of IActionQueue backed by List<Action>.
	/// </summary>
	public class ActionQueue : IActionQueue
	{
		private object actionQueueLock = new object();

		private List<Action> mActionQueue = new List<Action>();

		public void QueueAction (Action action)
		{
			lock (actionQueueLock) 
			{
				mActionQueue.Add (action);
			}
		}

		/// <summary>
		/// The Count check is made without the lock. Actions run outside the lock so they can queue
		/// more actions, and those run on the next Flush. An action that throws is logged and the
		/// rest still run.
		/// </summary>
		public void Flush () 
		{
			if(mActionQueue.Count > 0)
			{
				Action[] localQueue = null;
				lock (actionQueueLock) 
				{
					localQueue = mActionQueue.ToArray ();
					mActionQueue.Clear ();
				}

				if (localQueue != null) 
				{
					foreach (Action action in localQueue) 
					{
						try
						{
							action ();
						}
						catch (Exception e)
						{
							UnityEngine.Debug.LogException(e);
						}
					}
				}
			}
		}
	}
}
