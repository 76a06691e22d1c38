/*
 * Displays one purchasable payment package and starts its purchase. Setting PaymentConfig
 * refreshes the view: a null config hides the object. Otherwise the title and price come from the
 * payment module's product metadata, and the reward actions fill a list. The coin and bonus texts
 * and flags are set, and the icon is loaded from Resources. Buy passes the package id to the
 * payment module.
 */
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;


namespace GalsaNia.Quatatia.Payment.Premium
{
	public class PaymentItemViewModel : ViewModelBehavior
	{
		// Data fields
		public Text Title;
		public Text Description;
		public Text CompleteValue;
		public Text PlainValue;
		public Text Price;
		public Image Icon;
		public GameObject BestPriceFlag;
		public GameObject BonusFlag;

		public Text BonusText;

		// Rewards
		public ListConfig ActionListConfig;

		private ListProvider<IVisualizableAction, ActionViewModel> _actionListContentProvider;


		// model
		private Alvario.Modules.Payment.VOPaymentConfig _paymentConfig;


		public Alvario.Modules.Payment.VOPaymentConfig PaymentConfig
		{
			get
			{
				return this._paymentConfig;
			}
			set
			{
			    this._paymentConfig = value;
				// Every assignment redraws the view, even when the same config is set again.
				Refresh();
			}
		}

		private void Refresh()
		{
			if( _paymentConfig == null )
			{
				this.gameObject.SetActive( false );
				return;
			}

			gameObject.SetActive( true );

			var paymentModule = Alvario.Modules.Core.ModuleManager.GetModule<Alvario.Modules.Payment.PaymentModule>();
			
			var product = paymentModule.GetProduct( _paymentConfig.PackageId );

			if (Title != null)
				Title.text = product.metadata.localizedTitle;

			if (Price != null)
				Price.text = product.metadata.localizedPriceString;

			// the rewards
			SetRewards();
		
			// and finally the icon
			if (Icon != null) {
				if (!string.IsNullOrEmpty (_paymentConfig.IconName)) {
					// Loads the named sprite from Resources under Sprites/Icons/UI; an empty or
					// null name falls back to a fixed default sprite.
					Icon.sprite = Resources.Load<Sprite>("Sprites/Icons/UI/" + _paymentConfig.IconName);
				} else {
					Icon.sprite = Resources.Load<Sprite>("Sprites/Icons/UI/top_offer_chest_simple");
				}
			}
		}

		private void SetRewards()
		{
			// init the action list
			if( _actionListContentProvider == null )
			{
				_actionListContentProvider = new ListProvider<IVisualizableAction, ActionViewModel>( ActionListConfig )
				{
					UpdateDelegate = UpdateAction
				};
			}

			// Shows only actions that implement IVisualizableAction, in ascending SortValue order.
			_actionListContentProvider.UpdateData( _paymentConfig.Actions.Where(a => a is IVisualizableAction).Cast<IVisualizableAction>().OrderBy
				(
					( e ) => 
				{
					return e.SortValue;
				}
				));

			if( ActionListConfig != null )
			{
				// Hides the reward list when no action qualifies.
				ActionListConfig.gameObject.SetActive( _actionListContentProvider.DataProvider.Count() > 0 );
			}

			int bonusCoins = _paymentConfig.BonusCoins;
			var bonusEnabled = bonusCoins > 0;

			// Treats BonusCoins as a percentage and removes it from Coins: 120 coins with a bonus
			// of 20 gives 120*100/120 = 100. Integer division truncates, so 110 with 20 gives 91.
			int plainCoinValue = _paymentConfig.Coins * 100 / ( 100 + _paymentConfig.BonusCoins );

			if( PlainValue != null )
			{
				PlainValue.text = plainCoinValue + " " + Loca.Get( "currency_premium" );
				// The plain value is shown only when there is a bonus to compare it with.
				PlainValue.gameObject.SetActive( bonusEnabled );
			}


			if( CompleteValue != null )
			{
				CompleteValue.text = _paymentConfig.Coins + " " + Loca.Get( "currency_premium" );
			}

			// Unlike the text fields, BonusFlag, BonusText and BestPriceFlag are used without null
			// checks, so they must be assigned.
			BonusFlag.gameObject.SetActive( bonusEnabled );

			if( BonusFlag.gameObject.activeSelf )
			{
				// A BonusCoins value of 20 shows +20%.
				BonusText.text = "+" + _paymentConfig.BonusCoins + "%";
			}

			BestPriceFlag.gameObject.SetActive( _paymentConfig.IsBestPrice );
		}

		private void UpdateAction( ActionViewModel comp, IVisualizableAction data )
		{
			comp.Action = data;
		}

		public void Buy()
		{
			var paymentModule = Alvario.Modules.Core.ModuleManager.GetModule<Alvario.Modules.Payment.PaymentModule>();
			paymentModule.Purchase (_paymentConfig.PackageId);
		}
	}
}
