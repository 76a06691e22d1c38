/*
 * Shows a single price. Setting Price shows or hides the object, sets the icon and amount text,
 * and colours the label red when a Buy-type price cannot be paid according to the balance
 * provider, and white otherwise. A BalanceChanged subscription repeats the colour and text update
 * for the current price, so the label follows the balance.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Payment.Requests;
using System;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
  public class PriceDisplayConfig : ViewModelBehavior
  {
    public Image Icon;
    public Text PriceLabel;
    public bool CheckForSufficentBalance = true;
    public PriceBuyType Type; 

    private IBalanceProvider _balance;
    private IBasePrice _price;
    public IBasePrice Price
    {
      get
      {
        return _price;
      }
      set
      {
        _price = value;
        // Looked up here when registerServices has not yet filled it, so the setter also works on
        // an instance whose services are not registered yet.
        if (_balance == null)
        {
          _balance = ServiceLocator.Instance.GetService<IBalanceProvider>();
        }

        if (_price != null)
        {
          gameObject.SetActive(true);
          Icon.sprite = _price.GetIcon();
          if (CheckForSufficentBalance)
          {
            // The check uses a quantity of 1. Any result other than PaymentFailure.None counts as
            // unaffordable, but only the Buy type turns red; for example, an unaffordable price
            // shown with another type stays white.
            var result = _balance.HasSufficientBalance(_price, 1);
            if (Type == PriceBuyType.Buy && result != PaymentFailure.None)
            {
              PriceLabel.color = Color.red;
            }
            else
            {
              PriceLabel.color = Color.white;
            }
          }
          else
          {
            PriceLabel.color = Color.white;
          }
          PriceLabel.text = _price.Amount + string.Empty;
        }
        else
        {
          gameObject.SetActive(false);
        }
      }
    }

    protected override void Init()
    {
      base.Init();
      AddSubscribtionForCleanup(_bus.Subscribe<BalanceChanged>(OnBalanceChanged));
    }

    void OnBalanceChanged(BalanceChanged msg)
    {
      // With no price set, a balance change does nothing. Unlike the setter, this handler leaves
      // the colour unchanged when CheckForSufficentBalance is false.
      if (_price != null)
      {
        if (CheckForSufficentBalance)
        {
          var result = _balance.HasSufficientBalance(_price, 1);
          if (Type == PriceBuyType.Buy && result != PaymentFailure.None)
          {
            PriceLabel.color = Color.red;
          }
          else
          {
            PriceLabel.color = Color.white;
          }
        }
        PriceLabel.text = _price.Amount + string.Empty;
      }
    }

    protected override void registerServices()
    {
      base.registerServices();
      _balance = _serviceLocator.GetService<IBalanceProvider>();
    }
  }
}
