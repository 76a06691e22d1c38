/*
 * Window with two panels. The overview lists all tips from ITipManager, and the detail panel lists
 * the steps of one tip. Each mode hides the other panel, toggles the back button and feeds its
 * swipe list through a provider. The provider's update delegate binds data to a view model, and
 * its reset delegate assigns null, which hides that row. Init opens the overview, and a row click
 * reaches ShowTip through SendMessageUpwards.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Tips.Scripts
{
	public class TipWindow : BaseWindow
	{
		public GameObject TipOverview;
		public SwipeListConfig SwipeListConfig;
		private SwipeListContentProvider<TipSelectionViewModel, ITip> _tipProvider;

		public GameObject TipDetail;
		public Button GoBack;
		public SwipeListConfig SwipeListConfigDetail;
		private SwipeListContentProvider<TipViewModel, VOTipStep> _tipDetailProvider;

		private ITipManager _manager;

		protected override void Init()
		{
			base.Init();
			ShowTips();
		}

		protected override void registerServices()
		{
			base.registerServices();
			_manager = _serviceLocator.GetService<ITipManager>();
		}

		public void ShowTip(ITip tip)
		{
			TipOverview.SetActive(false);
			TipDetail.SetActive(true);
			GoBack.gameObject.SetActive(true);
			
			// The provider is built once and reused, so later calls only swap its data.
			if (_tipDetailProvider == null)
			{
				_tipDetailProvider = new SwipeListContentProvider<TipViewModel, VOTipStep>(SwipeListConfigDetail);
				_tipDetailProvider.UpdateDelegate = UpdateTipDetail;
				_tipDetailProvider.ResetDelegate = ResetTipDetail;
			}
			_tipDetailProvider.UpdateData(tip.Steps, false);
			SwipeListConfigDetail.UpdateDataProvider(_tipDetailProvider);
		}

		private void UpdateTipDetail(TipViewModel vm, VOTipStep data, int index)
		{
			vm.Tip = data;
		}

		private void ResetTipDetail(TipViewModel vm, int index)
		{
			vm.Tip = null;
		}

		public void ShowTips()
		{
			TipOverview.SetActive(true);
			TipDetail.SetActive(false);
			GoBack.gameObject.SetActive(false);
			
			if (_tipProvider == null)
			{
				_tipProvider = new SwipeListContentProvider<TipSelectionViewModel, ITip>(SwipeListConfig);
				_tipProvider.UpdateDelegate = UpdateTip;
				_tipProvider.ResetDelegate = ResetTip;
			}
			// Relies on _manager being set in registerServices and on the tip list having arrived,
			// since GetTips returns null before that.
			_tipProvider.UpdateData(_manager.GetTips(), false);
			SwipeListConfig.UpdateDataProvider(_tipProvider);
		}

		private void UpdateTip(TipSelectionViewModel comp, ITip data, int index)
		{
			// The row needs the list config so it can ignore clicks while the list scrolls.
			comp.SwipeListConfig = SwipeListConfig;
			comp.Tip = data;
		}

		private void ResetTip(TipSelectionViewModel comp, int index)
		{
			comp.Tip = null;
		}
	}
}
