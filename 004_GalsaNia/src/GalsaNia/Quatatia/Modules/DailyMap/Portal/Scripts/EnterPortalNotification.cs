/*
 * Popup shown when an open portal is clicked. Init chooses a preview view when no instance is
 * daily and a loot view otherwise. The loot view sums the bonus items of every material supplier
 * and container in the first daily instance, grouped by product template, lists up to six of them
 * and fills a progress label and bar with collected versus maximum amount. ProcessData only sets
 * the title.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Containers;
using IServiceLocator = GalsaNia.Core.Service.IServiceLocator;
using System.Collections.Generic;
using System.Linq;


namespace GalsaNia.Quatatia.Modules.DailyMap.Portal.Scripts
{
	public class EnterPortalNotification : AbstractNotification<PortalNotificationData>
	{
		public GameObject PreviewState;
		public GameObject LootState;

		public Text Title;

		public Text ProgressLabel;

		public ProgressBar ProgressBar;

		public ListConfig MapLoot;
		private ListProvider<MiniMapItemLootData, MinimapItemIcon> _mapLootListProvider;

		private IInstanceManager _instanceManager;
		private IProductManager _productManager;

		public EnterPortalNotification()
		{
		}

		/// <summary>
		/// Services are resolved here and used later by Init, RefreshMapLoot and AddProduct.
		/// </summary>
		protected override void registerServices()
		{
			base.registerServices();
			_instanceManager = _serviceLocator.GetService<IInstanceManager>();
			_productManager = _serviceLocator.GetService<IProductManager>();
		}

		protected override void ProcessData(PortalNotificationData data)
		{
			Title.text = data.Title;
		}

		protected override void Init()
		{
			base.Init();
			// The list provider is created once and reused on later Init calls.
			if(_mapLootListProvider == null)
				_mapLootListProvider = new ListProvider<MiniMapItemLootData, MinimapItemIcon>(MapLoot)
				{
					UpdateDelegate = UpdateMapLoot
				};

			// Looks for any daily instance, not only the current one.
			var currentInstance = _instanceManager.Instances.FirstOrDefault(e => e.IsDaily);
			if (currentInstance != null)
			{
				PreviewState.SetActive(false);
				LootState.SetActive(true);
				RefreshMapLoot();
			}
			else
			{
				PreviewState.SetActive(true);
				LootState.SetActive(false);
			}
		}

		private void UpdateMapLoot(MinimapItemIcon comp, MiniMapItemLootData data)
		{
			comp.Data = data;
		}

		private void RefreshMapLoot()
		{
			var lootData = new Dictionary<IProductTemplate, MiniMapItemLootData>();

			// First throws if no instance is daily, so this is only reached after Init has found
			// one.
			var entityManager = _instanceManager.Instances.First(e => e.IsDaily).EntityManager;
			var suppliers = entityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER).Select(e => e.GetModule<MaterialSupplierDataProvider>());
			foreach (var supplier in suppliers)
			{
				foreach (VOBonusProduct bonusProduct in supplier.Data.BonusItems)
				{
					AddProduct(bonusProduct, lootData);
				}
			}

			var containers = entityManager.GetEntitiesOfType(GameEntityTypeStone.CONTAINERS).Select(e => e.GetModule<ContainerDataProvider>());
			foreach (var container in containers)
			{
				foreach (VOBonusProduct bonusProduct in container.Data.BonusItems)
				{
					AddProduct(bonusProduct, lootData);
				}
			}

			// Highest MinLevel first, ties broken by ascending id, and at most six kept; progress
			// counts only these six.
			var loot = lootData.Values.ToList().OrderByDescending(e => e.ProductTemplate.MinLevel).ThenBy(e => e.ProductTemplate.Id.Value).Take(6);
			_mapLootListProvider.UpdateData(loot);

			var collectedLoot = loot.Sum(e => e.CurrentAmount);
			var maxLoot = loot.Sum(e => e.MaxAmount);
			// For example 3 collected of 8 gives 0.375, shown as 37 after flooring.
			ProgressLabel.text = Loca.Get("daily_map_result_progress", "progress", Mathf.FloorToInt((collectedLoot / (float) maxLoot) * 100).ToString() );
			this.ProgressBar.MaxAmount = maxLoot;
			this.ProgressBar.CurrentAmount = collectedLoot;
		}

		/// <summary>
		/// Merges by template: a collected entry of amount 2 and an uncollected entry of amount 3
		/// for the same product give MaxAmount 5 and CurrentAmount 2.
		/// </summary>
		private void AddProduct(VOBonusProduct product, Dictionary<IProductTemplate, MiniMapItemLootData> dict)
		{
			var template = _productManager.GetTemplate(product.ProductId);
			if (dict.ContainsKey(template))
			{
				dict[template].MaxAmount += product.Amount;
				if (product.Collected)
				{
					dict[template].CurrentAmount += product.Amount;
				}
			}
			else
			{
				dict.Add(template, new MiniMapItemLootData
				{
					ProductTemplate = template,
					MaxAmount = product.Amount,
					CurrentAmount = product.Collected ? product.Amount : 0
				});
			}
		}
	}
}
