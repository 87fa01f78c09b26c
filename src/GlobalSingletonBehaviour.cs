/// <summary>
/// One instance for the whole game: it survives scene loads, and a second copy destroys itself.
/// </summary>
public class GlobalSingletonBehaviour<T> : SingletonBehaviour<T> where T : GlobalSingletonBehaviour<T>
{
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
