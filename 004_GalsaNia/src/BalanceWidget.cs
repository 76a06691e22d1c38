/*
 * Shows the player's default and premium currency balances and animates each label from the old to
 * the new value whenever a BalanceChanged message arrives on the message bus. Awake registers the
 * static Instance, subscribes to the bus, and sets both labels to "0"; OnDestroy unsubscribes with
 * the stored token. For each currency, a changed value starts an iTween value tween whose
 * per-frame callback, named by string, writes the formatted number into the matching label. The
 * widget also exposes its icon positions as drop targets, shows or hides the balance containers,
 * and publishes navigation messages that open the bank and premium shop windows.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Store;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment.Premium;

public class BalanceWidget : MonoBehaviour
{
    public Text CurrencyDefault;
    public Text CurrencyPremium;
    public Transform PremiumIcon;
    public Transform DefaultIcon;

    public Vector3 PREMIUM_DROP_LOCATION
    {
        get
        {
            return PremiumIcon.position;
        }
    }

    public Vector3 DEFAULT_DROP_LOCATION
    {
        get
        {
            return DefaultIcon.position;
        }
    }

    private IMessageBus _eventBus;
    private IBalance _balance;
    private MessageSubscriptionToken _balanceChangedToken;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened widget replaces any earlier one;
    /// GetDropLocationForCurrency reads the positions through this field rather than through this.
    /// </summary>
    public static BalanceWidget Instance;

    public GameObject PremiumBalanceContainer;
    public GameObject DefaultBalanceContainer;

    private void Awake()
    {
        Instance = this;

        var services = ServiceLocator.Instance;

        _eventBus = services.GetService<IMessageBus>();       

        _balanceChangedToken = _eventBus.Subscribe<BalanceChanged>(OnBalanceChanged);

        CurrencyDefault.text = "0";
        CurrencyPremium.text = "0";
    }
    
    private void OnDestroy()
    {
        if (_eventBus != null)
        {
            _eventBus.Unsubscribe(_balanceChangedToken);
        }
    }

    void OnBalanceChanged(BalanceChanged changedBalance)
    {
        // _balance is null until the first message arrives, and UpdateFromTo treats a null old
        // balance as 0, so a first balance of 500 default coins animates 0 to 500.
        IBalance oldBalance = _balance;
        _balance = changedBalance.NewBalance;

        // The string is the name of the private method that iTween calls with each tweened value,
        // so renaming OnUpdateDefault or OnUpdatePremium without changing these strings stops the
        // labels from updating.
        UpdateFromTo(oldBalance, _balance, Currency.Default, "OnUpdateDefault");
        UpdateFromTo(oldBalance, _balance, Currency.Premium, "OnUpdatePremium");
    }

    private void UpdateFromTo(IBalance oldBalance, IBalance newBalance, Currency currency, string update)
    {
        // Both values are cast to int before they are compared. If they are equal, no tween starts
        // and the label keeps its current text.
        int oldBalanceValue = oldBalance == null ? 0 : (int)oldBalance.GetBalance(currency);
        int newBalanceValue = (int)newBalance.GetBalance(currency);

        if(oldBalanceValue != newBalanceValue)
        {
            UpdateText(update, oldBalanceValue, newBalanceValue);
        }
    }

    /// <summary>
    /// Any currency other than Premium, including unlisted ones, falls back to the default icon
    /// position.
    /// </summary>
    public Vector3 GetDropLocationForCurrency(Currency currency)
    {
        switch(currency)
        {
            case Currency.Default:
                return Instance.DEFAULT_DROP_LOCATION;
            case Currency.Premium:
                return Instance.PREMIUM_DROP_LOCATION;
            default:
                return Instance.DEFAULT_DROP_LOCATION;
        }
    }

    public void ShowBankWindow()
    {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.ShowOverlay));
    }

    public void ShowPremiumShopWindow()
    {
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(PremiumShopWindow), NavigateAction.Show, WindowMode.ShowOverlay | WindowMode.ShowBalance | WindowMode.ShowPremium));
    }

    /// <summary>
    /// Currencies other than Premium and Default are ignored.
    /// </summary>
    public void SetBalanceActive(Currency currency, bool active)
    {
        switch(currency)
        {
            case Currency.Premium:
                PremiumBalanceContainer.SetActiveWithCheck(active);
                break;

            case Currency.Default:
                DefaultBalanceContainer.SetActiveWithCheck(active);
                break;
        }
    }


    /// <summary>
    /// Tweens an int from one value to the other with sine easing and passes each intermediate
    /// value to the method named by update on this GameObject.
    /// </summary>
    private void UpdateText(string update, int from, int to)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "onupdate", update, "easetype", iTween.EaseType.easeInOutSine));
    }

    private void OnUpdateDefault(int currentValue)
    {
        // Called on every tween step, so the label shows intermediate values such as 0, 37, 120
        // ... 500 until the tween reaches its target.
        CurrencyDefault.text = StringUtils.FormatNumber(currentValue);
    }

    private void OnUpdatePremium(int currentValue)
    {
        CurrencyPremium.text = StringUtils.FormatNumber(currentValue);
    }
}
