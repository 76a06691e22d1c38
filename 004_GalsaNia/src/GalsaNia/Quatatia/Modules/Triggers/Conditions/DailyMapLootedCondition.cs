/*
 * Trigger condition for collecting sunstones on the daily map, set up from JSON with a minimum
 * sunstone count and a flag for whether the map must be fully looted. Progress is driven by
 * events: each collected sunstone adds one when the daily-park sunstone statistic has reached the
 * minimum and the current looted state equals EverythingLooted. The looted state is worked out on
 * demand from the bonus items of the daily instance's material suppliers and containers.
 */
using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using Newtonsoft.Json;
using GalsaNia.Quatatia.Park;
using ProductsInPark = GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class DailyMapLootedCondition : VOCondition
	{
		private IInstanceManager _instanceManager;
		private IProductManager _productManager;
		private IStatistics _statistics;
		
		[JsonProperty("everything_looted")]
		public bool EverythingLooted { get; set; }

		[JsonProperty("min_sunstones")]
		public int MinimumSunstonesCollected { get; set; }

		protected override void Init()
		{
			_instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
			_productManager = ServiceLocator.Instance.GetService<IProductManager>();
			_statistics = ServiceLocator.Instance.GetService<IStatistics>();

			Subscribe(_bus.Subscribe<ProductsInPark.ProductCollectedMessage>(OnProductCollected));
		}

		private void OnProductCollected(ProductsInPark.ProductCollectedMessage obj)
		{
			// When EverythingLooted is false, a sunstone counts only while the map is not fully
			// looted; with a minimum of 3 and a statistic of 2, nothing is added.
			if (obj.Product.ProductId == "product_sunstone" && (int)_statistics.GetStatValue(StatisticTypes.getProductCollectedField("product_sunstone", ParkType.Daily)) >= MinimumSunstonesCollected && EverythingLooted == IsMapLooted)
			{
				Progress++;
			}
		}

		protected override int CalcProgress()
		{
			// Progress is updated, event based
			return 0;
		}

		private bool IsMapLooted
		{
			get
			{
				// Outside a daily map, nothing counts as looted.
				if (!_instanceManager.Current.IsDaily)
				{
					return false;
				}

				var products = new System.Collections.Generic.Dictionary<IProductTemplate, MiniMapItemLootData>();

				var entityManager = _instanceManager.Instances.First(e => e.IsDaily).EntityManager;
				var miniMapSupplier = entityManager.GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER).Select(e => e.GetModule<MaterialSupplierDataProvider>());
				foreach (var mapSupplier in miniMapSupplier)
				{
					foreach (var product in mapSupplier.Data.BonusItems)
					{
						AddProduct(product, products);
					}
				}

				var containers = entityManager.GetEntitiesOfType(GameEntityTypeStone.CONTAINERS).Select(e => e.GetModule<ContainerDataProvider>());
				foreach (var container in containers)
				{
					foreach (var product in container.Data.BonusItems)
					{
						AddProduct(product, products);
					}
				}

				// Only the six products with the highest minimum level are compared, so the map
				// counts as looted once those six are fully collected.
				var filteredEntries = products.Values.ToList().OrderByDescending(e => e.ProductTemplate.MinLevel).Take(6).ToList();

				int lootedTotal = filteredEntries.Sum(e => e.CurrentAmount);
				int minimumTotal = filteredEntries.Sum(e => e.MaxAmount);


                // Two entries with totals 5 and 3 and collected amounts 5 and 3 give 8 == 8, so
                // the map counts as looted.
                return lootedTotal == minimumTotal ? true : false;
			}
		}

		private void AddProduct(VOBonusProduct product, System.Collections.Generic.Dictionary<IProductTemplate, MiniMapItemLootData> dict)
		{
			// Entries are merged per product template, and totals are summed across suppliers and
			// containers; a collected item adds its full amount.
			var prod = _productManager.GetTemplate(product.ProductId);
			if (dict.ContainsKey(prod))
			{
				dict[prod].MaxAmount += product.Amount;
				if (product.Collected)
				{
					dict[prod].CurrentAmount += product.Amount;
				}
			}
			else
			{
				dict.Add(prod, new MiniMapItemLootData
				{
					ProductTemplate = prod,
					MaxAmount = product.Amount,
					CurrentAmount = product.Collected ? product.Amount : 0
				});
			}
		}
	}
}
