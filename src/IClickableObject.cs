/// <summary>
/// Implemented by objects that respond to a click through OnClick.
/// </summary>
public interface IClickableObject
{
    void OnClick();
}
