/*
 * Holds one display entry (a value kind, a value string and a description) and shows it. Assigning
 * Data stores the entry and refreshes at once: all four icons are hidden, only the one matching
 * ValueType is shown, and then the value and description texts are written.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
  public class PopupDisplayData
  {
    public enum ValueTypes
    {
      Money,
      Premium,
      Xp,
      BreedingChance
    }

    public ValueTypes ValueType
    {
      get;
      set;
    }

    public string Value
    {
      get;
      set;
    }

    public string Description
    {
      get;
      set;
    }
  }

  public class PopupDisplayViewModel : ViewModelBehavior
  {

    public Image MoneyIcon, PremiumIcon, XpIcon, BreedingIcon;

    public Text Value, Description;

    public LayoutGroup LayoutGroup;

    private PopupDisplayData _data;

    public PopupDisplayViewModel()
    {
    }

    public PopupDisplayData Data
    {
      get
      {
        return _data;
      }
      set
      {
        _data = value;
        Refresh();
      }
    }

    /// <summary>
    /// Icons are switched only when all four icon references are set; otherwise the icon state is
    /// left as it was while the texts still update. For example, with BreedingIcon unassigned, a
    /// Money entry updates the Value and Description texts but shows no icon. If Data is null,
    /// Refresh throws at the first branch that reads _data.
    /// </summary>
    private void Refresh()
    {
      if (MoneyIcon != null && PremiumIcon != null && 
        XpIcon != null && BreedingIcon != null)
      {
        MoneyIcon.gameObject.SetActive(false);
        PremiumIcon.gameObject.SetActive(false);
        XpIcon.gameObject.SetActive(false);
        BreedingIcon.gameObject.SetActive(false);
        switch (_data.ValueType)
        {
          case PopupDisplayData.ValueTypes.Money:
            {
              MoneyIcon.gameObject.SetActive(true);
            }
            break;
          case PopupDisplayData.ValueTypes.Premium:
            {
              PremiumIcon.gameObject.SetActive(true);
            }
            break;
          case PopupDisplayData.ValueTypes.Xp:
            {
              XpIcon.gameObject.SetActive(true);
            }
            break;
          case PopupDisplayData.ValueTypes.BreedingChance:
            {
              BreedingIcon.gameObject.SetActive(true);
            }
            break;
        }
      }
      if (Value != null)
      {
        Value.text = _data.Value;
      }
      if (Description != null)
      {
        Description.text = _data.Description;
      }
    }
  }
}
