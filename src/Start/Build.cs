using System;
using System.Collections.Generic;
using System.Reflection;
using Cydalor.Core.UI;
using UnityEngine;

/// <summary>
/// Small helpers the scene builders use in place of the engine's scene files: named objects,
/// texts, buttons wired to a handler by name, and show/hide states.
/// </summary>
public static class Build
{
	/// <summary>
	/// Every menu made by the last Game scene build, in build order; the host lists them.
	/// </summary>
	public static readonly List<UIMenu> Menus = new List<UIMenu>();

	public static GameObject Obj(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent;
		return go;
	}

	public static GameObject Obj(string name, GameObject parent)
	{
		return Obj(name, parent != null ? parent.transform : null);
	}

	public static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static tk2dTextMesh Text(GameObject parent, string name, string text = "")
	{
		var mesh = Add<tk2dTextMesh>(name, parent);
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// A tk2d button that sends its own name (or method) to target on a click, as tk2d does.
	/// </summary>
	public static tk2dUIItem Button(GameObject parent, string name, Component target, string method = null)
	{
		return Wire(Add<tk2dUIItem>(name, parent), target, method ?? name);
	}

	public static tk2dUIItem Wire(tk2dUIItem item, Component target, string method)
	{
		item.sendMessageTarget = target.gameObject;
		item.SendMessageOnClickMethodName = method;
		return item;
	}

	/// <summary>
	/// A menu object named after its type, hidden until the game shows it.
	/// </summary>
	public static T Menu<T>(GameObject parent) where T : UIMenu
	{
		return MenuOn<T>(Obj(typeof(T).Name, parent));
	}

	/// <summary>
	/// The menu on an object already holding parts that must wake before it.
	/// </summary>
	public static T MenuOn<T>(GameObject go) where T : UIMenu
	{
		var menu = go.AddComponent<T>();
		Menus.Add(menu);
		return menu;
	}

	/// <summary>
	/// Adds a state that activates (or deactivates) go when its menu enters it.
	/// </summary>
	public static void State(GameObject go, string stateName, bool active)
	{
		var transition = go.GetComponent<UITransition>();
		if(transition == null)
			transition = go.AddComponent<UITransition>();

		transition.StateList.States.Add(new UIState {
			StateName = stateName,
			TransitionType = UITransitionType.General,
			mGeneralTransitionEffect = new GeneralTransitionEffect { enabled = active }
		});
	}

	/// <summary>
	/// Sets a serialized field that the class keeps private, as the engine's scene loader does.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		for(Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(info != null)
			{
				info.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
