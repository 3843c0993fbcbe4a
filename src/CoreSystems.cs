/*
 * Extension methods for Unity types and collections. They work independently, except the
 * CameraExtensions overloads. Each shorter overload fills in a default (no collider, a 1000-unit
 * ray, no coordinate space, a discarded hit) and forwards to the next longer form. The chain ends
 * in the one method that casts the ray. Several methods read the live scene through Camera.main,
 * GameObject.Find or the physics system, so their results depend on what is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class GameObjectExtensions
{
	/// <summary>
	/// References the GameObject's layer and creates a LayerMask from it.
	/// </summary>
	/// <returns>The layer mask.</returns>
	/// <param name="go">Go.</param>
	public static LayerMask GetLayerMask(this GameObject go)
	{
		// Shifts one bit to the layer's index, so layer 5 gives 1 << 5 = 32, which converts
		// implicitly to a LayerMask matching only that layer.
		return 1 << go.layer;
	}

	/// <summary>
	/// Finds a child of the GameObject by name.
	/// </summary>
	public static GameObject FindChildNamed(this GameObject go, string childName)
	{
		// Builds the full hierarchy path from the bottom up. For "Panel" under "Canvas" under
		// "Root", the loop prepends each ancestor to give "Root/Canvas/Panel/", and childName is
		// then appended. Only a direct child matches unless childName itself contains slashes, and
		// the result is null when nothing is found at that path.
		string searchPath = go.name + "/";
		for (Transform parent = go.transform.parent; parent != null; parent = parent.transform.parent)
		{
			searchPath = parent.name + "/" + searchPath;
		}
		return GameObject.Find(searchPath + childName);
	}
}

public static class HashSetExtensions
{
	public static T[] ToArray<T>(this HashSet<T> hashSet)
	{
		// Sized to Count so CopyTo fills it exactly; element order is whatever order the set
		// enumerates in.
		var arr = new T[hashSet.Count];
		hashSet.CopyTo(arr);
		return arr;
	}

	public static HashSet<T> ToHashSet<T> (this IEnumerable<T> source)
	{
		return new HashSet<T> (source);
	}
	
	/// <summary>
	/// Returns the first element the set enumerates, or null when it is empty; with several
	/// elements it still returns just one.
	/// </summary>
	public static T Single<T>(this HashSet<T> hashSet) where T : class
	{
		foreach(var item in hashSet)
		{
			return item;
		}
		
		return null;
	}
}

public static class ColliderExtensions
{
	/// <summary>
	/// Calculates whether the specified screen coordinate collides with this collider.
	/// ie. When you press down on this button, will this button get activated
	/// </summary>
	public static bool HitTest(this Collider collider, Vector2 screenCoordinate)
	{
		// Needs Camera.main to exist. Collider.Raycast tests only this collider, ignoring anything
		// in front of it, and only within 100 units.
		Ray ray = Camera.main.ScreenPointToRay((Vector3)screenCoordinate);
		RaycastHit hit;

		if( collider.Raycast(ray, out hit, 100.0f) )
		{
			return true;
		}

		return false;
	}
}

public static class EventModifiersExtensions
{
	/// <summary>
	/// Determines whether any of the modifiers are down.
	/// </summary>
	public static bool AnyDown(this EventModifiers modifiers)
	{
		return AnyDown(modifiers, false);
	}
	
	/// <summary>
	/// Determines whether any of the modifiers are down.
	/// If includingCapsLock is false, the EventModifiers.CapsLock modifier is NOT included in this check.
	/// </summary>
	public static bool AnyDown(this EventModifiers modifiers, bool includingCapsLock)
	{
		// CapsLock is ignored only when it is the sole flag. Shift|CapsLock is not equal to
		// CapsLock, so it falls through and returns true.
		if(!includingCapsLock && modifiers == EventModifiers.CapsLock)
			return false;
		
		if(modifiers == EventModifiers.None)
			return false;
		
		return true;
	}
}
	
public static class CameraExtensions
{
	/// <summary>
	/// Conversion of a SCREEN POINT to the point within a SCENE it collides with
	/// </summary>
	public static Vector3 ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, null);
	}
	
	public static Vector3 ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, Collider collider)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, collider, 1000.0f);
	}
	
	public static Vector3 ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, Collider collider, float distance)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, collider, distance, null);
	}
	
	public static Vector3 ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, Collider collider, float distance, Transform coordinateSpace)
	{
		Vector3 point = Vector3.zero;
		ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, collider, distance, coordinateSpace);
		return point;
	}
	
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, null);
	}
	
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, Collider collider)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, collider, 1000.0f);
	}
	
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, Collider collider, float distance)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, collider, distance, null);
	}
	
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, Collider collider, float distance, Transform coordinateSpace)
	{
		RaycastHit hit;
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, out hit, collider, distance, coordinateSpace);
	}
	
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, out RaycastHit hitInfo)
	{		
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, out hitInfo, null);
	}
		
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, out RaycastHit hitInfo, Collider collider)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, out hitInfo, collider, 1000.0f);
	}
	
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, out RaycastHit hitInfo, Collider collider, float distance)
	{
		return ConvertScreenPointToSceneCoordinate(cam, screenPosition, out point, out hitInfo, collider, distance, null);
	}
		
	public static bool ConvertScreenPointToSceneCoordinate(this Camera cam, Vector2 screenPosition, out Vector3 point, out RaycastHit hitInfo, Collider collider, float distance, Transform coordinateSpace)
	{
		// With a collider given, only that collider is tested; otherwise the nearest hit on any
		// collider within distance is taken.
		Ray ray = cam.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0.0f));
		
		bool hit = false;
		if(collider)
		{
			hit = collider.Raycast(ray, out hitInfo, distance);
		}
		else
		{
			hit = Physics.Raycast(ray, out hitInfo, distance);
		}
		
		// A miss leaves Vector3.zero, which is also a possible hit point, so callers must check
		// the returned bool; the Vector3-returning overloads lose it. On a hit with
		// coordinateSpace set, the point is converted into that transform's local space.
		point = Vector3.zero;
		if(hit)
		{
			point = hitInfo.point;
			if(coordinateSpace)
			{
				point = coordinateSpace.InverseTransformPoint(point);
			}
		}
		
		return hit;
	}
	
	public static Bounds GetWorldBounds(this Camera cam)
	{
		// The difference between the viewport's top-right and bottom-left corners gives the size,
		// centred on the camera. For an unrotated orthographic camera of size 5 and aspect 16:9,
		// that is about 17.8 by 10 units.
		Vector3 corner1 = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
		Vector3 corner2 = cam.ViewportToWorldPoint(new Vector3(0, 0, 0));
		return new Bounds(cam.transform.position, corner1-corner2);
	}
}
