using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Example;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game
{
    /// <summary>The scene's menu, the villagers' shop buttons and the windows the Navigator shows, as a player uses them.</summary>
    public static class WindowViews
    {
        /// <summary>Clicks a button of the scene's menu (Scene/Menu: Bank, Warehouse, Tasks, MiniMap, Imprint, Friends, SystemLog).</summary>
        public static void ClickMenu(string button)
        {
            GameObject.Find("Menu").transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>The shown window of the type, or null.</summary>
        public static T Shown<T>() where T : Component
        {
            return Object.FindObjectOfType<T>();
        }

        public static void Click(Component view, string path)
        {
            view.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        public static void Switch(Component view, string path)
        {
            var toggle = view.transform.Find(path).GetComponent<Toggle>();
            toggle.isOn = !toggle.isOn;
        }

        public static string Text(Component view, string path)
        {
            return view.transform.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// Taps the villager with the profession and presses that profession's button in its context menu
        /// (the trader's trade; the merchant's shop, repair and color shop).
        /// </summary>
        public static void ClickProfession<T>() where T : VillagerProfessionModule
        {
            var menu = ContextMenus.Tap.On(ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager
                .GetEntitiesOfType(GameEntityTypeStone.VILLAGERS).Single(v => v.HasModule<T>()));
            var button = menu.GetComponentsInChildren<GalsaNia.Quatatia.Input.Scripts.ContextMenuButton>().Single(b => b.Config.ClickDelegate.Target is T);
            ((Button)button.Button).onClick.Invoke();
        }
    }
}
