/// <summary>
/// A selectable item whose title SelectorController localizes and shows.
/// </summary>
public interface ISelection
{
    void Select();
    void Deselect();
    void Use();
    string GetTitle();
}
