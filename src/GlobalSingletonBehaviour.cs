using UnityEngine;

/// <summary>
/// One instance for the whole game: it survives scene loads, and a second copy destroys itself.
/// I finds the live instance or, when there is none, makes one on a new GameObject.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T>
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
        if (instance != null && instance != this && instance.awake)
        {
            Destroy(gameObject);
            return;
        }

        instance = (T)this;
        awake = true;
        DontDestroyOnLoad(gameObject);
        DoAwake();
    }

    /// <summary>
    /// Runs once, for the instance that is kept.
    /// </summary>
    public virtual void DoAwake()
    {
    }
}
