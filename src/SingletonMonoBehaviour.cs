/*
 * Same lookup as SingletonBehaviour, for any MonoBehaviour: Main caches one instance found in the
 * scene or creates it, and Create(true) marks its GameObject DontDestroyOnLoad.
 */
using System;
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Set by OnDestroy and never reset, so after destruction Main no longer recreates the instance
    /// for the rest of the run.
    /// </summary>
    private static bool destroyed = false;

    private static T _instance;

    public static T Main
    {
        get
        {
            if (_instance == null && !destroyed)
            {
                T[] objs = (T[])FindObjectsOfType(typeof(T));
                if(objs.Length > 1)
                {
                    throw new ApplicationException("SingletonMonoBehaviour.SingletonAttemptedMultipleInstantiations");
                }
                if(objs.Length == 0)
                {
                    string name = typeof(T).ToString();
                    // GameObject.Find sees only active objects, so an inactive object with the
                    // type's name is not reused.
                    GameObject gameObject = GameObject.Find(name);
                    if(gameObject == null)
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

    public void OnDestroy()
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
        if(persist) DontDestroyOnLoad(main.gameObject);

        return main;
    }
}
