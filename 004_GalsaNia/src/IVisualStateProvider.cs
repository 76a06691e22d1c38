/// <summary>
/// Answers whether the implementer has a given visual state by name.
/// </summary>
public interface IVisualStateProvider
{
    bool HasVisualState(string state);
}
