/// <summary>
/// An object whose state GetData returns and ReCreate rebuilds from.
/// </summary>
public interface ISaveObject
{
    object GetData();
    void ReCreate(object data);
}
