/*
 * Keeps per-GameObject data, keyed by instance id, alive while components hold references to that
 * GameObject. Each id has a reference count and a VarDictionary of named values. The dictionary is
 * created on the first write and dropped when the count falls to zero.
 */
using System.Collections.Generic;
using Cydalor.Core.Utility;

namespace Cydalor.Core
{
	internal class GameObjectDataRegistry : Singleton<GameObjectDataRegistry>
	{
		private Dictionary<int, VarDictionary> gameObjectDataRegistry = new Dictionary<int, VarDictionary>();
		private Dictionary<int, int> gameObjectRefCount = new Dictionary<int, int>();

		public GameObjectDataRegistry()
		{

		}

		public void AddGameObjectReference(int instanceId)
		{
			if (gameObjectRefCount.ContainsKey(instanceId))
			{
				++gameObjectRefCount[instanceId];
			}
			else
			{
				gameObjectRefCount.Add(instanceId, 1);
			}
		}

		/// <summary>
		/// Example: two Adds give a count of 2, the first Remove keeps the data and the second
		/// drops it. The count entry stays at zero, so a later Add resumes from 0 to 1. Unknown ids
		/// are ignored.
		/// </summary>
		public void RemoveGameObjectReference(int instanceId)
		{
			if (gameObjectRefCount.ContainsKey(instanceId))
			{
				--gameObjectRefCount[instanceId];

				if (gameObjectRefCount[instanceId] <= 0)
				{
					gameObjectDataRegistry.Remove(instanceId);
				}
			}
		}

		public void SetGameObjectData<T>(int instanceId, string key, T data)
		{
			VarDictionary varDictionary = null;
			
			if (!gameObjectDataRegistry.ContainsKey(instanceId))
			{
				varDictionary = new VarDictionary();
				gameObjectDataRegistry.Add(instanceId, varDictionary);
			}
			else
			{
				varDictionary = gameObjectDataRegistry[instanceId];
			}

			varDictionary.SetVar<T>(key, data);
		}

		/// <summary>
		/// Returns default(T), which is null for reference types, when the id has no data.
		/// </summary>
		public T GetGameObjectData<T>(int instanceId, string key)
		{
			if (gameObjectDataRegistry.ContainsKey(instanceId))
			{
				VarDictionary varDictionary = gameObjectDataRegistry[instanceId];
				return varDictionary.GetVar<T>(key);
			}
			else
			{
				return default(T);
			}
		}
	}
}
