/*
 * Serialized list of UIState entries; GetStates returns every entry whose name matches exactly, or
 * an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SubjectNerd.Utilities;

namespace Cydalor.Core.UI
{
	[Serializable]
	public class UIStateList
	{
		[Reorderable]
		public List<UIState> States;
		
		public UIState[] GetStates(string stateName)
		{
			return States.Where(x => x.StateName.Equals(stateName)).ToArray();
		}
	}
}
