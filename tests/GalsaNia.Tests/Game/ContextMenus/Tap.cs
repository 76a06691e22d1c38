using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Interaction;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game.ContextMenus
{
    /// <summary>
    /// The player's tap on an entity of the park and on the buttons of the context menu it shows.
    /// The tap enters at the entity's view (GameEntityComponent.OnClicked, as a tap on its art
    /// arrives), the player walks there in game time and the walk's end clicks the entity; the menu
    /// and its buttons are the live ones that the scene's ContextMenuManager laid from their prefabs.
    /// </summary>
    public static class Tap
    {
        /// <summary>
        /// Taps the entity's view once it and the player show, and runs frames until the walk's end
        /// has clicked the entity (at most 60 game seconds); returns the context menu it shows, or null.
        /// </summary>
        public static ContextMenuBase On(GameEntity entity)
        {
            bool clicked = false;
            var bus = ServiceLocator.Instance.GetService<IMessageBus>();
            var token = bus.Subscribe<GameEntityClickedMessage>(m => clicked |= m.Entity == entity);
            GameEntityComponent view = null;
            for (int frame = 0; frame < 1200 && !clicked; frame++)
            {
                var dude = Object.FindObjectOfType<Dude>();
                if (view == null && dude != null && dude.Initialized && (view = Object.FindObjectsOfType<GameEntityComponent>().SingleOrDefault(c => c.GameEntity == entity)) != null)
                {
                    view.OnClicked(view.transform.position, Vector3.up);
                }
                UnityHost.Step(0.05f);
            }
            bus.Unsubscribe(token);
            return Object.FindObjectOfType<ContextMenuBase>();
        }

        /// <summary>Presses the shown menu's button whose icon is given (the first shown one when none is).</summary>
        public static void Press(ContextMenuBase menu, string icon = null)
        {
            var button = menu.GetComponentsInChildren<ContextMenuButton>().First(b => icon == null || b.Config.Icon == icon);
            ((Button)button.Button).onClick.Invoke();
        }
    }
}
