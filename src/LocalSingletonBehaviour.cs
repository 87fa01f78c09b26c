using UnityEngine;

/// <summary>
/// One instance in the current scene; it goes with its scene. I finds the live instance or, when
/// there is none, makes one on a new GameObject.
/// </summary>
public class LocalSingletonBehaviour<T> : MonoBehaviour where T : LocalSingletonBehaviour<T>
{
    private static T instance;
    private bool awake;

    public static T I
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public static bool Inited
    {
        get { return instance != null && instance.awake; }
    }

    protected virtual void Awake()
    {
        instance = (T)this;
        awake = true;
    }
}
