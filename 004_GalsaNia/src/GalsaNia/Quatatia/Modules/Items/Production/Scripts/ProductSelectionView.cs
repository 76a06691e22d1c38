/*
 * Presents the product conversions a building can run as a swipe list and marks each with the
 * reason it cannot be started. Awake builds the list provider once and fetches the production
 * manager and user level provider, and Show depends on both. Show loads the conversions for the
 * building's template id, writes a lock reason onto each, orders them with
 * ProductConversionComparer and hands them to the provider. The reason is worked out again
 * whenever a row is bound, so a row scrolled into view reflects the level, upgrade stage and stock
 * at that moment. FocusProduction scrolls to a conversion by matching ids.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Production.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Level;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts
{
    public class ProductSelectionView : MonoBehaviour
    {
        public SwipeListConfig SwipeListConfig;

        private SwipeListContentProvider<ProductConversionViewModel, IProductConversion> _pageContentProvider;
        private BuildingDataProvider _buildingData;
        private IProductionManager _productionManager;

        private IEnumerable<IProductConversion> _conversions;
        private IProductConversion _focusedConversion;
        private IUserLevelProvider _levelProvider;

        private void Awake()
        {
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<ProductConversionViewModel, IProductConversion>(SwipeListConfig)
                {
                    UpdateDelegate = UpdateSlot,
                    ResetDelegate = ResetSlot
                };
            }
            _productionManager = ServiceLocator.Instance.GetService<IProductionManager>();
            _levelProvider = ServiceLocator.Instance.GetService<IUserLevelProvider>();
        }

        public void Show(BuildingDataProvider buildingData, IProductionSlot selectedSlot)
        {
            // Activated first because _productionManager is only assigned in Awake, which Unity
            // runs when an object that started inactive first becomes active.
            gameObject.SetActiveWithCheck(true);
            _buildingData = buildingData;
            _conversions = _productionManager.GetProductConversionsForBuilding(_buildingData.Template.Id);
            UpdateConversionData(_conversions);
            var comparer = new ProductConversionComparer();
            // OrderBy is deferred, so the sort runs when the provider enumerates the sequence; by
            // then the lock reasons written above are already on the objects.
            _conversions = _conversions.OrderBy(e => e, comparer);
            _pageContentProvider.UpdateData(_conversions);
     
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }

        public void Hide()
        {
            gameObject.SetActiveWithCheck(false);
        }

        public void FocusProduction(IProductConversion productConversion)
        {
            _focusedConversion = productConversion;
            _pageContentProvider.JumpToItem(FindData);
        }

        /// <summary>
        /// Predicate for JumpToItem; it needs _focusedConversion, which FocusProduction sets just
        /// before the jump.
        /// </summary>
        public bool FindData(IProductConversion data)
        {
            return data.Id == (string)_focusedConversion.Id;
        }

        private void UpdateSingleConversion(IProductConversion data)
        {
            if (data == null)
            {
                return;
            }

            // Checks run in priority order and the first match wins: with MinLevel 5, player level
            // 3 and the building also below the required upgrade stage, the reason is MinLevel.
            if (data.MinLevel > _levelProvider.Level.Level)
            {
                data.LockedReason = ProductionLockedReason.MinLevel;
            }
            else if (data.UpgradeStage > _buildingData.UpgradeStage)
            {
                data.LockedReason = ProductionLockedReason.UpgradeRequired;
            }
            else if (_productionManager.GetMissingProducts(data).Count() > 0)
            {
                data.LockedReason = ProductionLockedReason.MissingProducts;
            }
            else
            {
                data.LockedReason = ProductionLockedReason.None;
            }
        }

        private void UpdateConversionData(IEnumerable<IProductConversion> conversions)
        {
            foreach (var conversion in conversions)
            {
                UpdateSingleConversion(conversion);
            }
        }

        /// <summary>
        /// Recomputing here keeps the lock reason current when rows are bound again after the
        /// player's level or stock has changed.
        /// </summary>
        private void UpdateSlot(ProductConversionViewModel vm, IProductConversion data, int index)
        {
            vm.ProductConversion = data;
            UpdateSingleConversion(data);
        }

        private void ResetSlot(ProductConversionViewModel vm, int index)
        {
            vm.ProductConversion = null;
        }
    }
}
