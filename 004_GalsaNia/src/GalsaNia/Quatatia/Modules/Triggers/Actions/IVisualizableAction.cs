/*
 * Displayable action with a tooltip config per ActionToolTipTrigger, an icon, amount and
 * description text, a sort key and a FeaturedType.
 */
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Triggers.Actions.ToolTip;
using Alvario.Modules.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public interface IVisualizableAction
    {
        IToolTipConfig GetToolTipConfig(ActionToolTipTrigger trigger);
        Sprite GetIcon();
        string GetAmountText();
        string GetDescription();
        ActionSortValue SortValue { get; }
        FeaturedType Featured { get; }
    }
}
