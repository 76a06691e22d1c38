/// <summary>
/// Names the two navigation actions a caller can request: show or close.
/// </summary>
public enum NavigateAction
{
    Show,
    Close
}
