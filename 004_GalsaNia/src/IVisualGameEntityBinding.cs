/// <summary>
/// Answers whether a bound visual carries a given state flag by name.
/// </summary>
public interface IVisualGameEntityBinding
{
    bool HasStateFlag(string stateFlag);
}
