/*
 * Prices, builds and pays out the gambler mini-game. Gamble data arrives either whole, from the
 * user-data message subscribed in the constructor, or as two new cooldown times; both paths
 * publish GambleDataChangedEvent once the service is initialized. GambleModule calls GetRewards to
 * show the three reward tiers and RequestGamble to ask for confirmation and payment, then
 * DropReward to pay out. GetGamblePrice picks premium currency only when the premium cooldown has
 * ended and BalanceFitsPremium holds; otherwise it prices in default currency from the player's
 * level.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Dialogues.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Messages;
using GalsaNia.Quatatia.Modules.MiniGames.Gambling.Payment;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;
using IInstanceManager = GalsaNia.Quatatia.Park.IInstanceManager;

namespace GalsaNia.Quatatia.Modules.MiniGames.Gambling
{
    public class GambleManager : InitializableService
    {
        /// <summary>
        /// Ranks this service one step after the trigger manager's priority, so it is ordered after
        /// the triggers that FirstGamble reads; the value comes from casting _triggers to
        /// TriggerManager.
        /// </summary>
        public override int PriorityNum
        {
            get
            {
                return (_triggers as TriggerManager).PriorityNum + 1;
            }
        }

        private IUserManager _user;
        private IProductManager _products;
        private IBalanceProvider _balance;
        private IUserLevelProvider _userlevel;
        private ITriggerManager _triggers;
        /// <summary>
        /// Stays null until user data or new gamble times arrive; until then the availability
        /// checks and FirstGamble return false.
        /// </summary>
        private VOGambleData _gambleData;
        private IProductsInParkManager _productsInPark;

        /// <summary>
        /// Product each reward tier drops. Every GambleRewardType value that GetRewards enumerates
        /// needs an entry here and in the two tables below, or the lookup in GenerateReward throws
        /// KeyNotFoundException.
        /// </summary>
        static private Dictionary<GambleRewardType, string> _productRewards = new Dictionary<GambleRewardType, string>()
        {
            { GambleRewardType.bronze, "product_sunstone_parts_small" },
            { GambleRewardType.silver, "product_sunstone_parts_medium" },
            { GambleRewardType.gold, "product_sunstone_parts_big" }
        };

        /// <summary>
        /// Multiplier on the base gamble price that gives each tier's currency reward. For example,
        /// a default price of 20 gives bronze ceil(20 × 0.75) = 15, silver 25 and gold 40.
        /// </summary>
        static private Dictionary<Currency, Dictionary<GambleRewardType, float>> _priceModifiers = new Dictionary<Currency, Dictionary<GambleRewardType, float>>()
        {
            { Currency.Default, new Dictionary<GambleRewardType, float>()
                {
                    { GambleRewardType.bronze, .75f },
                    { GambleRewardType.silver, 1.25f },
                    { GambleRewardType.gold, 2f }
                }
            },
            { Currency.Premium, new Dictionary<GambleRewardType, float>()
                {
                    { GambleRewardType.bronze, 1f },
                    { GambleRewardType.silver, 1.5f },
                    { GambleRewardType.gold, 2f }
                }
            }
        };

        /// <summary>
        /// How many reward products each tier drops. Premium gambles drop more products for lower
        /// tiers (10, 5, 3), while default gambles drop one for every tier.
        /// </summary>
        static private Dictionary<Currency, Dictionary<GambleRewardType, int>> _productAmounts = new Dictionary<Currency, Dictionary<GambleRewardType, int>>()
        {
            { Currency.Default, new Dictionary<GambleRewardType, int>()
                {
                    { GambleRewardType.bronze, 1 },
                    { GambleRewardType.silver, 1 },
                    { GambleRewardType.gold, 1 }
                }
            },
            { Currency.Premium, new Dictionary<GambleRewardType, int>()
                {
                    { GambleRewardType.bronze, 10 },
                    { GambleRewardType.silver, 5 },
                    { GambleRewardType.gold, 3 }
                }
            }
        };

        public GambleManager(IMessageBus messageBus, IUserManager user, IProductManager products, IBalanceProvider balance, IUserLevelProvider userlevel, ITriggerManager triggers, IProductsInParkManager productsInPark)
            : base(messageBus)
        {
            // Subscribed at construction rather than in InitializeSelf, so gamble data that
            // arrives before initialization is still stored.
            messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);

            _user = user;
            _products = products;
            _balance = balance;
            _userlevel = userlevel;
            _triggers = triggers;
            _productsInPark = productsInPark;
        }

        /// <summary>
        /// Creates the data object if none exists yet and keeps its other fields. Setting
        /// ForceNotFirstGamble makes FirstGamble return false from now on.
        /// </summary>
        public void UpdateGambleData(EpochTime newGambleTime, EpochTime newPremiumTime)
        {
            if (_gambleData == null)
            {
                _gambleData = new VOGambleData();
            }

            _gambleData.NextGamble = newGambleTime;
            _gambleData.NextPremiumGamble = newPremiumTime;
            _gambleData.ForceNotFirstGamble = true;
            UpdateGambleDataEffects();
        }

        /// <summary>
        /// Replaces the stored data as a whole, including CurrentPremiumPrice and
        /// ForceNotFirstGamble.
        /// </summary>
        public void UpdateGambleData(VOGambleData data)
        {
            _gambleData = data;
            UpdateGambleDataEffects();
        }

        private void UpdateGambleDataEffects()
        {
            // Before initialization the event is not sent; InitializeSelf calls this again, so
            // data stored earlier is announced then.
            if (!IsInitialized) return;

            _bus.Publish(new GambleDataChangedEvent(this));
        }

        public bool PremiumGambleActive()
        {
            if (_gambleData == null) return false;
            // A missing NextPremiumGamble counts as available, just like a cooldown that has run
            // out.
            return (_gambleData.NextPremiumGamble == null || _gambleData.NextPremiumGamble.GetRemainingSeconds() <= 0);
        }

        public bool GambleActive()
        {
            if (_gambleData == null) return false;
            return (_gambleData.NextGamble == null || _gambleData.NextGamble.GetRemainingSeconds() <= 0);
        }

        public bool FirstGamble()
        {
            if (_gambleData == null || _gambleData.ForceNotFirstGamble) return false;

            // Returns true only when data exists, ForceNotFirstGamble is unset, and the
            // "gambler_first_meeting_done" trigger is found.
            return _triggers != null && _triggers.GetTriggerById("gambler_first_meeting_done") != null;
        }

        /// <summary>
        /// Prices the gamble when the popup opens. The payment request runs only after the player
        /// confirms, and the lazy batch is then executed.
        /// </summary>
        public void RequestGamble(GambleModule module)
        {
            var _paymentManager = ServiceLocator.Instance.GetService<IPaymentManager>();

            var request = new ChooseCrateRequest(GetGamblePrice(), module);
            request.ShowConfirmationPopup(Loca.Get("popup_gamble_title"), Loca.Get("popup_gamble_content"), (INotification _) =>
            {
                _paymentManager.ExecuteRequest(request);
                ServiceLocator.Instance.GetService<IBatchManager>().LazyBatch.Execute();
            }, "icon_gamble_chest", null, "alert_button_yes");
        }

        public VOPrice GetGamblePrice()
        {
            var balance = _balance.Balance.GetBalance(Currency.Premium);

            // Premium is chosen only when both the balance rule and the premium cooldown allow it;
            // in every other case the price is in default currency.
            if (BalanceFitsPremium() && PremiumGambleActive())
            {
                return GetGamblePrice(Currency.Premium);
            }
            else
            {
                return GetGamblePrice(Currency.Default);
            }
        }

        public VOPrice GetGamblePrice(Currency currency)
        {
            var price = new VOPrice();
            price.Currency = currency;

            switch (currency)
            {
                case Currency.Default:
                    {
                        // The price is based on the next level's template. At the highest level
                        // that lookup returns null, and the current level is used instead.
                        var level = _userlevel.GetLevelTemplateByLevel(_userlevel.Level.CurrentLevelTemplate.Level + 1);

                        if (level == null)
                        {
                            level = _userlevel.GetLevelTemplateByLevel(_userlevel.Level.CurrentLevelTemplate.Level);
                        }

                        // If neither template is found, Amount is left as constructed.
                        if (level != null)
                        {
                            // The reward is clamped to at least 10, then doubled and rounded up.
                            // For example, a DefaultReward of 7 gives 10 and a price of 20, while
                            // 35 gives 70.
                            var rewardMoney = Mathf.Max(level.DefaultReward, 10);
                            price.Amount = (uint)Mathf.Ceil(rewardMoney * 2f);
                        }
                        break;
                    }
                case Currency.Premium:
                    {
                        // A stored price of 0 means none is set. The price then becomes 115% of
                        // the premium balance, rounded up (for example, a balance of 40 gives 46),
                        // and is stored so later calls return the same amount.
                        if (_gambleData.CurrentPremiumPrice == 0)
                        {
                            price.Amount = (uint)Mathf.Ceil(_balance.Balance.GetBalance(currency) * 1.15f);
                            UpdatePremiumPrice((int)price.Amount);
                        }
                        else
                            price.Amount = (uint)_gambleData.CurrentPremiumPrice;
                        break;
                    }
            }

            return price;
        }

        public Dictionary<GambleRewardType, GambleReward> GetRewards(GambleModule module)
        {
            var currency = GetGamblePrice().Currency;
            return GetRewards(module, currency);
        }
        public Dictionary<GambleRewardType, GambleReward> GetRewards(GambleModule module, Currency currency)
        {
            var rewards = new Dictionary<GambleRewardType, GambleReward>();
            // Builds one reward for each GambleRewardType value, each based on the price for the
            // given currency.
            foreach(GambleRewardType key in System.Enum.GetValues(typeof(GambleRewardType)))
            {
                rewards.Add(key, GenerateReward(key, currency));
            }
            return rewards;
        }

        /// <summary>
        /// Does nothing for a null reward. Drops the product reward, if there is one, at the target
        /// cell. It then plays a collect effect that flies from the screen point of target (or the
        /// cell's world position) to the balance widget, and credits the currency amount.
        /// </summary>
        public void DropReward(GambleReward reward, Cell targetCell, Vector3? target = null)
        {
            if (reward != null)
            {
                if (reward.ProductReward != null)
                {
                    _productsInPark.DropProduct(
                        reward.ProductReward.ProductId,
                        reward.ProductReward.Amount,
                        targetCell.X, targetCell.Y, targetCell.Z,
                        null,
                        reward.ProductReward.Id
                        );
                }

                var worldPos = target ?? targetCell.ToWorldPos();
                var screenPos = WorldGUIUtils.World2UIPosition(worldPos, "UI_Ingame");
                var iconId = reward.CurrencyReward.Currency == Currency.Premium ? "icon_currency_premium" : "icon_currency_default";
                var amount = (int)reward.CurrencyReward.Amount;
                var effect = new CollectEffect(IconUtils.GetIcon(iconId), screenPos, BalanceWidget.Instance.DEFAULT_DROP_LOCATION, amount);
                _bus.Publish<EffectMessage>(new EffectMessage(this, effect));

                switch (reward.CurrencyReward.Currency)
                {
                    case Currency.Default:
                        // BalanceChange takes the default amount first and the premium amount
                        // second.
                        _balance.UpdateBalance(new BalanceChange(amount, 0));
                        break;
                    case Currency.Premium:
                        _balance.UpdateBalance(new BalanceChange(0, amount));
                        break;
                }
            }
        }

        protected override void InitializeSelf()
        {
            AddSubscribtionForCleanup(_bus.Subscribe<WorldLoadedMessage>(OnWorldLoaded));
            AddSubscribtionForCleanup(_bus.Subscribe<ParkReceivedMessage>(OnParkReceived));
            AddSubscribtionForCleanup(_bus.Subscribe<ParkSwitchedMessage>(OnParkSwitched));

            // The flag must be set before UpdateGambleDataEffects, which checks IsInitialized.
            IsInitializedSelf = true;
            UpdateGambleDataEffects();
        }

        protected override void DeInitializeSelf()
        {
        }
        
        private void OnParkSwitched(ParkSwitchedMessage obj)
        {
        }

        private void OnParkReceived(ParkReceivedMessage obj)
        {

        }

        private void OnWorldLoaded(WorldLoadedMessage obj)
        {

        }

        private void OnUserReceived(UserDataReceivedMessage obj)
        {
            UpdateGambleData(obj.UserData.GambleData);
        }

        /// <summary>
        /// Stores the price even when it is 0, which clears it so the next premium price is
        /// computed again. An UpdatePriceCommand runs only for a positive price.
        /// </summary>
        public void UpdatePremiumPrice(int price)
        {
            _gambleData.CurrentPremiumPrice = price;

            if(price > 0)
            {
                var cmd = new UpdatePriceCommand();
                cmd.Execute();
            }
        }

        /// <summary>
        /// Starts from a fresh price for the currency, applies the tier multiplier rounded up, and
        /// adds the tier's product and amount. For example, a premium price of 46 gives silver
        /// ceil(46 × 1.5) = 69 plus 5 products.
        /// </summary>
        private GambleReward GenerateReward(GambleRewardType type, Currency currency)
        {
            var price = GetGamblePrice(currency);

            var gambleReward = new GambleReward();

            price.Amount = (uint)Mathf.Ceil(price.Amount * _priceModifiers[currency][type]);
            gambleReward.CurrencyReward = price;

            var productReward = new DroppedProduct();
            productReward.ProductId = _productRewards[type];
            productReward.Amount = _productAmounts[currency][type];
            gambleReward.ProductReward = productReward;

            return gambleReward;
        }

        /// <summary>
        /// Premium is allowed for a balance of 1 to 100, or for any balance that still covers a
        /// stored premium price. For example, a balance of 150 qualifies with a stored price of 46,
        /// but not with none stored.
        /// </summary>
        private bool BalanceFitsPremium()
        {
            var balance = _balance.Balance.GetBalance(Currency.Premium);
            bool balanceEnough = balance > 0 && balance < 101;
            bool locked = _gambleData.CurrentPremiumPrice > 0 && _gambleData.CurrentPremiumPrice <= balance;
            return balanceEnough || locked;
        }
    }
}
