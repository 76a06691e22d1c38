/*
 * Fills a standard popup from StandardNotificationData: title, content, an optional subtitle, and
 * an icon that falls back to "success" when none is given. It also builds a list of price rows
 * through a ListProvider whose UpdateDelegate assigns each IBasePrice to a PriceDisplayConfig row.
 * The close callback comes from the data, and AdditionalData is guaranteed to be a list
 * afterwards.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GalsaNia.Core.Utils;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Modules.Notifications
{
  public class StandardNotification : AbstractNotification<StandardNotificationData>
  {
    // Properties
    public Image Icon;
    public Text TextLabel, TitleLabel, SubTitle;
    public ListConfig PriceList;
    public GameObject DataDisplayPrefab;

    private ListProvider<IBasePrice, PriceDisplayConfig> _priceProvider;

    public Animator animator;

    public StandardNotification() : base()
    {
    }

    protected override void ProcessData(StandardNotificationData data)
    {
      this._data = data;
      this._onClose = data.OnClose;
      this.TitleLabel.text = this._data.Title;
      this.TextLabel.text = this._data.Content;

      if (SubTitle != null && !string.IsNullOrEmpty(data.SubTitle))
      {
        SubTitle.text = data.SubTitle;
        SubTitle.gameObject.SetActive(true);
      }
      else if (SubTitle != null)
      {
        SubTitle.gameObject.SetActive(false);
      }

      if (Icon != null)
      {
        Icon.gameObject.SetActive(false);
      }
      if (Icon != null && string.IsNullOrEmpty(data.Icon))
      {
        Logger.Log("[Popup] No icon or card was set! Displaying default icon!", LogLevel.WARNING);
        // The fallback is written into the data object itself, so the caller's data holds
        // "success" after this call.
        data.Icon = "success";
      }
      if (Icon != null && !string.IsNullOrEmpty(data.Icon))
      {
        Icon.gameObject.SetActive(true);
        Icon.sprite = IconUtils.GetIcon(data.Icon);
      }

      if (PriceList != null)
      {
        // The provider is created once per instance and reused each time this popup object
        // receives new data.
        if (_priceProvider == null)
        {
          this._priceProvider = new ListProvider<IBasePrice, PriceDisplayConfig>(PriceList)
          {
            UpdateDelegate = UpdatePrice
          };
        }
        if (data.Prices != null)
        {
          this._priceProvider.UpdateData(data.Prices);
        }
        else
        {
          // A null Prices is turned into an empty array, so the provider is updated with no rows
          // instead of being left with its previous ones.
          this._priceProvider.UpdateData(new IBasePrice[] { });
        }
      }

      // Only a null AdditionalData is replaced, so later readers get an empty list instead of
      // null. This class does not display it.
      if (data.AdditionalData == null)
      {
        data.AdditionalData = new List<PopupDisplayData>();
      }
    }

    private void UpdatePrice(PriceDisplayConfig comp, IBasePrice data)
    {
      comp.Price = data;
    }
  }
}
