using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.EntityHighlighting;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.User.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game
{
    /// <summary>
    /// The in-game HUD's widgets that rewards fly to (level bar, balance, energy bar), the pin
    /// layer over the park's entities and the dropped products' prefab, laid as the game's scene
    /// holds them: each with the parts its Awake, drop locations and prefabs read.
    /// </summary>
    public static class GameHud
    {
        public static void Lay()
        {
            var hud = new GameObject("UI_Ingame");
            hud.SetActive(false);

            var levelBar = Child(hud, "LevelBar").AddComponent<LevelBar>();
            levelBar.XpIcon = Child(levelBar.gameObject, "XpIcon").transform;

            var balance = Child(hud, "BalanceWidget").AddComponent<BalanceWidget>();
            balance.CurrencyDefault = Child(balance.gameObject, "Default").AddComponent<Text>();
            balance.CurrencyPremium = Child(balance.gameObject, "Premium").AddComponent<Text>();
            balance.DefaultIcon = balance.CurrencyDefault.transform;
            balance.PremiumIcon = balance.CurrencyPremium.transform;

            var energyBar = Child(hud, "EnergyBar").AddComponent<EnergyBar>();
            energyBar.EnergyIcon = Child(energyBar.gameObject, "EnergyIcon").transform;

            var pins = Child(hud, "Pins").AddComponent<PinUIRenderManager>();
            pins.PinLayer = Child(pins.gameObject, "PinLayer").transform;
            pins.AlwaysVisiblePinLayer = Child(pins.gameObject, "AlwaysVisiblePinLayer").transform;
            pins.Sprites = new List<Sprite>();
            pins.Prefabs = new List<StringGameObjectPair>();
            var prefabs = Child(hud, "Prefabs");
            prefabs.SetActive(false);
            foreach (PinBaseType type in Enum.GetValues(typeof(PinBaseType)))
            {
                var indicator = Child(prefabs, "Pin" + type);
                indicator.AddComponent<EntityInfoComponent>();
                Child(indicator, "Pin").AddComponent<Pin>();
                pins.Prefabs.Add(new StringGameObjectPair { key = type.ToString(), gameObject = indicator });
            }

            // The scene's ProductsInParkManager shows each dropped product through this prefab.
            if (ProductsInParkManager.Instance.ProductPrefab == null)
            {
                var product = Child(prefabs, "ProductInPark");
                product.AddComponent<RectTransform>();
                var inPark = product.AddComponent<ProductInPark>();
                inPark.Icon = Child(product, "Icon").AddComponent<Image>();
                inPark.AmountLabel = Child(product, "Amount").AddComponent<Text>();
                inPark.CollectEffect = Child(product, "CollectEffect");
                ProductsInParkManager.Instance.ProductPrefab = product;
            }

            hud.SetActive(true);
            // The pin layer takes over in its Start, which runs before the next frame's Update.
            UnityHost.Step();
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }
}
