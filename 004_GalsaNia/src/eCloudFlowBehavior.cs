/// <summary>
/// Two cloud flow choices: switch between left and right, or flow the same way.
/// </summary>
public enum eCloudFlowBehavior
{
    SwitchLeftRight,
    FlowTheSameWay
}
