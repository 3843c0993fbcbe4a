/*
 * Gives a CoreBehaviour subclass a single scene-wide instance through Main, found in the scene or
 * created on demand. Create can keep it across scene loads.
 */
using Cydalor.Core;
using System;
using UnityEngine;

public abstract class SingletonBehaviour<T> : CoreBehaviour where T : CoreBehaviour
{
    /// <summary>
    /// Static per closed generic type. Once an instance is destroyed, Main stops searching or
    /// creating and returns the cached reference.
    /// </summary>
    private static bool destroyed = false;

    private static T _instance;

    public static T Main
    {
        get
        {
            if (_instance == null && !destroyed)
            {
                // More than one loaded active instance throws. With none, the component goes on a
                // GameObject named after the namespace-qualified type name, reusing an active
                // object of that name if one exists.
                T[] objs = (T[])FindObjectsOfType(typeof(T));
                if (objs.Length > 1)
                {
                    throw new ApplicationException("SingletonMonoBehaviour.SingletonAttemptedMultipleInstantiations");
                }
                if (objs.Length == 0)
                {
                    string name = typeof(T).ToString();
                    GameObject gameObject = GameObject.Find(name);
                    if (gameObject == null)
                    {
                        gameObject = new GameObject();
                        gameObject.name = name;
                    }
                    _instance = gameObject.AddComponent<T>();
                }
                else
                {
                    _instance = objs[0];
                }
            }
            return _instance;
        }
    }

    protected override void OnDestroy()
    {
        destroyed = true;
    }

    public static T Create()
    {
        return Create(true);
    }

    public static T Create(bool persist)
    {
        var main = Main;
        if (persist) DontDestroyOnLoad(main.gameObject);

        return main;
    }
}
