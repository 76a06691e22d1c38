/*
 * Tracks the user's currency balance and checks and pays prices against it. Prices are routed by
 * PriceType to registered IPriceValidator instances. The manager registers itself for
 * PriceType.Balance during InitializeSelf, and a composite price is split into its parts, with
 * each part sent to its own validator. Balance starts empty and is replaced when user data arrives
 * over the message bus and after each Pay; every assignment publishes BalanceChanged. Buy options
 * arrive through the template request and are looked up by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;


namespace GalsaNia.Quatatia.Payment
{
	public class PaymentManager : InitializableService, ITemplateRequester, IBalanceProvider, IPaymentManager, IPriceValidator
	{
		private const int EN_NOTIFICATION_TYPE_PAYMENT_SUCCESSFUL = 170;

		// services
		private IUserLevelProvider _levelProvider;
		/// <summary>
		/// Stays null until the first getBuyOptions response; GetBuyOption and HasBuyOption treat
		/// null as no options.
		/// </summary>
		private Dictionary<string, VOBuyOption> _buyOptions;
		private bool _balanceLoaded = false;
		/// <summary>
		/// Counts buy options received, against the target in _buyOptionsToLoad;
		/// RefreshPaymentPrototypes sets that target to 1, so one received option meets it.
		/// </summary>
		private int _buyOptionsLoaded = 0;
		private int _buyOptionsToLoad = 0;
		private IBalance _balance;
		
		public override int PriorityNum
		{
			get { return 7; }
		}

		public IBalance Balance
		{
			get
			{
				return this._balance;
			}
			set 
			{
				this._balance = value;
				// Every assignment, including the one in the bus-only constructor, sends the new
				// balance object to listeners.
				_bus.Publish( new BalanceChanged( this, this._balance ) );
			}
		}

		private ILocalization _loca;
		private IUserManager _userManager;

		protected override IEnumerable< IInitializable > Dependencies 
		{
			get 
			{
                // With the bus-only constructor both entries are null.
                return new List<IInitializable>() { _loca, _userManager };          
			}
		}

		private Dictionary< PriceType, IPriceValidator > _validators;

		/// <summary>
		/// Starts with an empty Balance and no validators; the full constructor runs this one
		/// first.
		/// </summary>
		public PaymentManager ( IMessageBus bus) : base(bus)
		{
			this.Balance = new Balance();
			_validators = new Dictionary<PriceType, IPriceValidator>();
		}

		public PaymentManager ( IUserLevelProvider levelProvider, 
		                        IMessageBus bus, 
					IBackendNotificationManager notifications, 
		                        ILocalization loca,  
		                        IUserManager userManager ) : this( bus )
		{
			_levelProvider = levelProvider;
			_loca = loca;
			_userManager = userManager;

			// The balance is taken from user data messages, not requested directly.
			_bus.Subscribe<UserDataReceivedMessage>( OnUserReceived );
		}

		#region IPriceValidator implementation

		/// <summary>
		/// Explicit implementation, reached when this manager is called as the validator for
		/// PriceType.Balance. It returns how many times the price fits into the balance of its
		/// currency: a balance of 250 with an Amount of 100 gives 2.
		/// </summary>
		int IPriceValidator.GetMaxPossibleBuyAmount ( IBasePrice price )
		{
			var p = ( VOPrice ) price;
			var balance = Balance.GetBalance( p.Currency );
			return Mathf.FloorToInt( balance / p.Amount );
		}

		/// <summary>
		/// The default currency reports Balance; any other currency reports BalancePremium.
		/// </summary>
		PaymentFailure IPriceValidator.HasSufficientBalance ( IBasePrice price, uint amount )
		{
			var p = ( VOPrice ) price;
			if( Balance.IsSufficient( p, amount ) ) return PaymentFailure.None;

			return p.Currency == Currency.Default 
				? PaymentFailure.Balance
				: PaymentFailure.BalancePremium;
		}

		/// <summary>
		/// Builds the popup message without publishing it. The localization keys embed the
		/// lowercased currency name, so Currency.Premium reads
		/// purchase_error_balance_premium_title. The button runs OnGotoBank.
		/// </summary>
		ShowPopupMessage IPriceValidator.ShowInsufficientAlert ( IBasePrice price, uint amount, PaymentFailure failure )
		{
			var p = ( VOPrice ) price;
			var priceObj = new PriceAmount( p, amount );
			var buttonText = "alert_button_bank";
			var title = Loca.Get( "purchase_error_balance_" + p.Currency.ToString().ToLower() + "_title" );
			var content = Loca.Get( "purchase_error_balance_" + p.Currency.ToString().ToLower() + "_text" );
			var iconName = p.Currency == Currency.Default ? "icon_currency_default" : "icon_currency_premium";

			return new ShowPopupMessage( this, new NotificationConfig( typeof(StandardNotification), 
					new NotificationButton( Loca.Get( buttonText ), OnGotoBank, NotificationButtonType.Blue ), 
					new StandardNotificationData()
					{
						Title = title,
						Content = content,
						Priority = PopupPriority.PRIORITY_HIGHEST,
						Icon = iconName,
						Prices = new IBasePrice[]{ priceObj },
					}));

		}

		#endregion

		protected override void InitializeSelf ()
		{
			// After this, Balance-type prices reach the explicit IPriceValidator methods above;
			// registering the same type a second time throws.
			RegisterValidator( this, PriceType.Balance );

			AddSubscribtionForCleanup(_bus.Subscribe<GameResumedMessage>( OnGameResumed ));

			RefreshPaymentPrototypes();

			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf ()
		{
			// Removes every validator, this one included, so a later InitializeSelf can register
			// again without hitting the duplicate-type exception.
			_validators.Clear();
		}

		private void OnGameResumed( GameResumedMessage msg )
		{
		}

		// Buy Options
		public IPrice GetBuyOption( string identifier )
		{
			// Throws both for an unknown id and before any options have loaded; HasBuyOption tests
			// for an id without throwing.
			if( _buyOptions == null || !_buyOptions.ContainsKey( identifier ) )
				throw new System.Exception( "Unknown BuyOption " + identifier );

			return _buyOptions[ identifier ].Price;
		}

		public bool HasBuyOption( string identifier )
		{
			return _buyOptions != null && _buyOptions.ContainsKey( identifier );
		}

		public void ExecuteRequest( IPaymentRequest request )
		{
			// Gives the request the level provider and this manager as its balance before running
			// it.
			request.UserLevel = _levelProvider;

			request.Balance = this;

			request.Execute();
		}

		public void UpdateBalance( IBalanceChange change )
		{
			// Adds each currency's change to the current amount in long before narrowing to uint.
			// A default balance of 100 with a change of -30 gives 70. The new object replaces the
			// old one and publishes BalanceChanged.
			Balance = new Balance( 
					                    (uint)((long)_balance.GetBalance( Currency.Default ) + change.GetBalanceChange( Currency.Default )), 
					                    (uint)((long)_balance.GetBalance( Currency.Premium ) + change.GetBalanceChange( Currency.Premium ))                    ); 
		}

		private void RefreshPaymentPrototypes()
		{
			_buyOptionsToLoad = 1; // request buyoptions
		}

		private void CheckInitComplete()
		{
			// Completes self-initialization only once the balance has arrived and the expected
			// number of buy options has loaded.
			if( IsInitialized == false && _balanceLoaded && _buyOptionsLoaded >= _buyOptionsToLoad)
			{
				IsInitializedSelf = true;
			}
		}

		// Event Handling
		private void OnUserReceived( UserDataReceivedMessage msg )
		{
			// Replaces the whole balance object, which publishes BalanceChanged.
			Balance = msg.UserData.Balance;

			_balanceLoaded = true;
		}

		#region IPriceValidator implementation

		/// <summary>
		/// Public dispatcher. A composite price yields the smallest count across its parts: parts
		/// allowing 3 and 5 purchases give 3. An empty composite returns int.MaxValue. A price type
		/// with no registered validator throws KeyNotFoundException.
		/// </summary>
		public int GetMaxPossibleBuyAmount ( IBasePrice price )
		{
			if( price.Type == PriceType.Composite )
			{
				var c = ( VOCompositePrice ) price;
				int possibleAmount = int.MaxValue;

				foreach( var p in c.Prices )
				{
					int amount = _validators[ p.Type ].GetMaxPossibleBuyAmount( p );
					possibleAmount = Math.Min( amount, possibleAmount );
				}

				return possibleAmount;
			}
		
			return _validators[ price.Type ].GetMaxPossibleBuyAmount( price );
		}

		/// <summary>
		/// Parts are checked in order, and the first failure is returned. A PriceAmount is
		/// unwrapped and its Count multiplied by the requested amount: Count 2 for amount 3 checks
		/// 6 units of the inner price.
		/// </summary>
		public PaymentFailure HasSufficientBalance ( IBasePrice price, uint amount )
		{
			if( price.Type == PriceType.Composite )
			{
				var c = ( VOCompositePrice ) price;

				var failure = PaymentFailure.None;

				foreach( var p in c.Prices )
				{
					if(p is PriceAmount)
					{
						var a = ( PriceAmount ) p;
						failure = _validators[ p.Type ].HasSufficientBalance( a.Price, a.Count * amount );
					}
					else
						failure = _validators[ p.Type ].HasSufficientBalance( p, amount );

					if( failure != PaymentFailure.None ) break; // first failure in the chain
				}

				return failure;
			}

			if(price is PriceAmount) {
				var p = (PriceAmount) price;
				return _validators[ price.Type ].HasSufficientBalance( p.Price, p.Count * amount );
			}

			return _validators[ price.Type ].HasSufficientBalance( price, amount );
		}

		/// <summary>
		/// Pays every part of a composite through its validator with the same amount and returns a
		/// list of their results; no balance check is made here.
		/// </summary>
		public object PayPrice( IBasePrice price, uint amount)
		{
			if( price.Type == PriceType.Composite )
			{
				var c = ( VOCompositePrice ) price;

				var data = new List<object>();

				foreach( var p in c.Prices )
				{
					data.Add( _validators[ p.Type ].Pay( p, amount ) );
				}

				return data;
			}
			
			return _validators[ price.Type ].Pay( price, amount );
		}

		/// <summary>
		/// Payment for Balance-type prices: it deducts Amount × amount from the price's currency
		/// and returns that sum. An Amount of 50 bought 3 times deducts 150.
		/// </summary>
		public object Pay( IBasePrice price, uint amount )
		{
			var p = ( VOPrice ) price;

			var sum = ( int ) ( p.Amount * amount );

			var change = new BalanceChange();

			// Any currency other than Premium is charged to the default balance.
			if( p.Currency == Currency.Premium )
			{
				change.BalancePremium = -sum;
			}
			else
			{
				change.BalanceDefault = -sum;
			}

			this.UpdateBalance( change );
			
			return sum;
		}

		/// <summary>
		/// For a composite, each part is checked again with the requested amount, and the alert
		/// comes from the first failing part; the passed failure is ignored there. If no part
		/// fails, the call falls through to the validator registered for the composite type.
		/// </summary>
		public ShowPopupMessage ShowInsufficientAlert ( IBasePrice price, uint amount, PaymentFailure failure )
		{
			if( price.Type == PriceType.Composite )
			{
				var c = ( VOCompositePrice ) price;
				var payFailure = PaymentFailure.None;

				foreach( var p in c.Prices )
				{
					payFailure = _validators[ p.Type ].HasSufficientBalance( p, amount );

					if( payFailure != PaymentFailure.None ) 
						return _validators[ p.Type ].ShowInsufficientAlert( p, amount, payFailure );
				}
			}

			return _validators[ price.Type ].ShowInsufficientAlert( price, amount, failure );
		}

		#endregion

		public void RegisterValidator (IPriceValidator validator, PriceType type)
		{
			// Allows one validator per price type; a duplicate throws rather than replacing the
			// existing one.
			if( _validators.ContainsKey( type ) )
				throw new Exception( "Tried to register second price validator for price type: " + type );

			_validators.Add( type, validator );
		}

		public void DeregisterValidator ( IPriceValidator validator, PriceType type )
		{
			// Removes by type alone; the validator argument is not compared.
			_validators.Remove( type );
		}

		private void OnGotoBank( INotification not )
		{
			// Runs when the alert's bank button is pressed and opens the bank window in balance
			// mode.
			_bus.Publish( new Navigate( this, typeof(BankWindow), NavigateAction.Show, WindowMode.ShowBalance ) );
		}

		#region ITemplateRequester implementation

		public Modules.Templates.ITemplateRequest GetRequest ()
		{
			// Requests getBuyOptions from the Payment templates without caching; the result
			// arrives in OnGetBuyOptionsResponse.
			return new Modules.Templates.TemplateRequest<List<VOBuyOption>>( OnGetBuyOptionsResponse, "Payment", "getBuyOptions", DBCache.Table.DontCache );
		}

		private void OnGetBuyOptionsResponse( List<VOBuyOption> result, bool loadedFromCache )
		{
			if( _buyOptions == null )
				_buyOptions = new Dictionary<string, VOBuyOption>();

			foreach( var option in result )
			{
				// A repeated id overwrites the earlier option but still adds to _buyOptionsLoaded.
				_buyOptions[ ( string ) option.Id ] = option;

				_buyOptionsLoaded++;
			}
		}
		#endregion

	}
}
