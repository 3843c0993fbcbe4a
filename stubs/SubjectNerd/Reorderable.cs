// Stand-in for SubjectNerd.Utilities (an editor package): the attribute that shows a list as
// reorderable in the editor. It does nothing at run time.
using System;
using UnityEngine;

namespace SubjectNerd.Utilities
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ReorderableAttribute : PropertyAttribute
	{
	}
}
