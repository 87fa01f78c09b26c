using UnityEngine;

/// <summary>
/// What the global and local singletons share: I finds the live instance or, when there is none,
/// makes one on a new GameObject; Inited tells whether an instance is awake.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    protected static T instance;
    protected bool awake;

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
}
