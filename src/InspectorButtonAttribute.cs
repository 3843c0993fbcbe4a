/*
 * Field attribute that holds a method name and a button width, 200 by default. Changing the static
 * default affects only attributes created afterwards.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute
{
	public static float kDefaultButtonWidth = 200;

	public readonly string MethodName;

	private float _buttonWidth = kDefaultButtonWidth;

	public InspectorButtonAttribute(string MethodName)
	{
		this.MethodName = MethodName;
	}

	public float ButtonWidth
	{
		get { return _buttonWidth; }
		set { _buttonWidth = value; }
	}
}
