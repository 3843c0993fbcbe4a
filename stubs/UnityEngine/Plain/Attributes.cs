// Stand-in for the Unity engine (UnityEngine): the attributes the game's code puts on its classes
// and fields. They carry no behaviour here beyond being readable by reflection.
using System;

namespace UnityEngine
{
	/// <summary>A private field the engine serializes (and so gives its default value when a component is made).</summary>
	public sealed class SerializeField : Attribute { }

	public sealed class HideInInspector : Attribute { }

	/// <summary>Base of the inspector attributes the game's code defines.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
