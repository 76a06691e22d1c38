/*
 * Tooltip settings made of a prefab name and a BaseToolTipTrigger.
 */
namespace GalsaNia.Quatatia.Modules.ToolTips
{
    public interface IToolTipConfig
    {
        string PrefabName { get; }
        BaseToolTipTrigger Trigger { get; }
    }
}
