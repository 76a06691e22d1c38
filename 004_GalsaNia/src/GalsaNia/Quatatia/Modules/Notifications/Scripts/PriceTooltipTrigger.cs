/*
 * Tooltip trigger for a price display. It fires only while the linked PriceDisplayConfig holds a
 * price, asks that price for its tooltip config, shows the tooltip at the given position, and
 * hides it when the pointer leaves.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Payment;
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
  public class PriceToolTipTrigger : BaseToolTipTrigger
  {

    public PriceDisplayConfig Price;

    public PriceToolTipTrigger()
    {
      HideOnMouseExit = true;
    }

    override protected bool MayTrigger()
    {
      return Price.Price != null;
    }

    override protected void CreateToolTip(Vector2 position)
    {
      ToolTipManager.Instance.ShowToolTip(Price.Price.GetToolTipConfig(this), position);
    }

  }
}
