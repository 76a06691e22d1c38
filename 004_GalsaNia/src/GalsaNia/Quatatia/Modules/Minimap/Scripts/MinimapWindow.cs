/*
 * Minimap window that, on each Init, fetches the instance and product services, loads the current
 * park's navigation nodes into the minimap component, and fills the title, loot list and container
 * progress. Loot is gathered from the bonus items of every material supplier and container. It is
 * merged per product template, so one product found in several places becomes one row with summed
 * amounts. At most six rows are shown, and ItemBonusText reports how much of those rows has been
 * collected.
 */
using System.Linq;
using GalsaNia.Core;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
	public class MinimapWindow : BaseWindow 
	{
		public ListConfig MapLoot;
        /// <summary>
        /// Created once in Init and kept across later Init calls; UpdateMapLoot binds each row's
        /// data to its icon.
        /// </summary>
        private ListProvider<MiniMapItemLootData, MinimapItemIcon> _mapLootListProvider;

        public Image MapLootPercent;
        public Text MapLootPercentText;

        public Text Title;

        public MinimapItemIcon ItemPrefab;
        public Sprite ChestSprite;
        public Text ItemBonusText;

        public MinimapComponent Minimap;
        
        private IInstanceManager _instanceManager;
        private IProductManager _productManager;

        protected override void Init()
        {
            base.Init();
            
            _instanceManager = _serviceLocator.GetService<IInstanceManager>();
            _productManager = _serviceLocator.GetService<IProductManager>();
            
            if (_mapLootListProvider == null)
            {
                _mapLootListProvider = new ListProvider<MiniMapItemLootData, MinimapItemIcon>(MapLoot)
                {
                    UpdateDelegate = UpdateMapLoot
                };
            }

            if (Minimap != null)
            {
                var _terrain = _serviceLocator.GetService<ITerrain>();
                IParkManager parkManager = _serviceLocator.GetService<IInstanceManager>().Current.ParkManager;
                // The park id is cast to string and passed with the ordered navigation nodes.
                Minimap.LoadMap(_terrain.GetOrderedNavigationNodes(), (string) parkManager.ParkData.Id);
            }
            
            SetTitle();

            // Loot and container counts are recomputed on every Init, so each opening reflects the
            // current entity data.
            RefreshMapLoot();
            RefreshContainers();
        }
        
        /// <summary>Binding method for map loot.</summary>
        /// <param name="comp">Component.</param>
        /// <param name="data">Data of this index</param>
        private void UpdateMapLoot(MinimapItemIcon comp, MiniMapItemLootData data)
        {
            comp.Data = data;
        }

        private void RefreshContainers()
        {
            var containers = _instanceManager.Current.EntityManager
                .GetEntitiesOfType(GameEntityTypeStone.CONTAINERS)
                .Select(e => e.GetModule<ContainerDataProvider>());

            // Counts are held as floats so the division gives a fraction; 3 opened of 4 shows
            // "3/4" and fills the bar to 0.75.
            float opened = containers.Count(each => each.Data.open);
            float total = containers.Count();
            float value = opened / total;

            if (MapLootPercentText != null)
            {
                MapLootPercentText.text = opened + "/" + total;
            }

            if (MapLootPercent != null)
            {
                MapLootPercent.fillAmount = value;
            }
        }

        private void RefreshMapLoot()
        {
            // Keyed by product template so entries of the same product from different suppliers
            // and containers merge into one row.
            var itemDict = new System.Collections.Generic.Dictionary<IProductTemplate, MiniMapItemLootData>();

            // material suppliers
            var matSups = _instanceManager.Current.EntityManager
                .GetEntitiesOfType(GameEntityTypeStone.MATERIAL_SUPPLIER)
                .Select(e => e.GetModule<MaterialSupplierDataProvider>());
            foreach (var supplier in matSups)
            {
                foreach (var product in supplier.Data.BonusItems)
                {
                    AddProduct(product, itemDict);
                }
            }

            // containers
            var containers = _instanceManager.Current.EntityManager
                .GetEntitiesOfType(GameEntityTypeStone.CONTAINERS)
                .Select(e => e.GetModule<ContainerDataProvider>());
            foreach (var container in containers)
            {
                foreach (var product in container.Data.BonusItems)
                {
                    AddProduct(product, itemDict);
                }
            }

            // Highest MinLevel first, ties broken by template id, then the first six; rows beyond
            // six are dropped from both the list and the percentage below.
            var items = itemDict.Values.ToList()
                .OrderByDescending(e => e.ProductTemplate.MinLevel)
                .ThenBy(e => e.ProductTemplate.Id.Value)
                .Take(6);
            
            _mapLootListProvider.UpdateData(items);

            if (ItemBonusText != null)
            {
                // Collected amount over maximum amount, summed over the shown items only; 30 of
                // 120 shows "25%". With no items this would be 0/0, so it shows "0%".
                var maxAmount = (float)items.Sum(each => each.MaxAmount);
                var percent = maxAmount > 0f ? (float)items.Sum(each => each.CurrentAmount) / maxAmount : 0f;
                ItemBonusText.text = Loca.Get("daily_map_result_xp") + " " + Mathf.FloorToInt(percent * 100) + "%";
            }
        }

        private void AddProduct(VOBonusProduct product, System.Collections.Generic.Dictionary<IProductTemplate, MiniMapItemLootData> dict)
        {
            // The template returned here is the merge key: every bonus product resolving to the
            // same template adds to one entry.
            var matSupTemplate = _productManager.GetTemplate((string) product.ProductId);
            if (dict.ContainsKey(matSupTemplate))
            {
                // MaxAmount always grows by the amount, CurrentAmount only when collected; 2
                // collected plus 3 uncollected gives MaxAmount 5 and CurrentAmount 2.
                dict[matSupTemplate].MaxAmount += product.Amount;
                if (product.Collected)
                {
                    dict[matSupTemplate].CurrentAmount += product.Amount;
                }
            }
            else
            {
                var data = new MiniMapItemLootData();
                data.ProductTemplate = matSupTemplate;
                data.MaxAmount = product.Amount;
                data.CurrentAmount = product.Collected ? product.Amount : 0;
                dict.Add(matSupTemplate, data);
            }
        }

        private void SetTitle()
        {
            // The main instance gets the village title and any other gets the daily-map title; a
            // foreign instance then appends the friend, as "{title} - {Friend}".
            var title = _instanceManager.IsMain ? Loca.Get("minimap_title_village") : Loca.Get("minimap_title_dailymap");
            
            if (!_instanceManager.IsOwn)
            {
                title = string.Format("{0} - {1}", title, _instanceManager.Friend);
            }

            Title.text = title;
        }
	}
}
