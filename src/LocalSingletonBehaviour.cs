/// <summary>
/// One instance in the current scene; it goes with its scene.
/// </summary>
public class LocalSingletonBehaviour<T> : SingletonBehaviour<T> where T : LocalSingletonBehaviour<T>
{
    protected virtual void Awake()
    {
        instance = (T)this;
        awake = true;
    }
}
