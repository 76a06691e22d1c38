using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Interaction;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game.ContextMenus
{
    /// <summary>
    /// The player's tap on an entity of the park and on the buttons of the context menu it shows.
    /// The tap enters at the entity's interaction module as the click that ends the player's walk
    /// to it (GameEntityComponent.OnClicked walks first), with no walk; the menu and its buttons are
    /// the live ones that the scene's ContextMenuManager laid from their prefabs.
    /// </summary>
    public static class Tap
    {
        /// <summary>Taps the entity; returns the context menu it shows, or null.</summary>
        public static ContextMenuBase On(GameEntity entity)
        {
            entity.GetModule<EntityInteractionModule>().Interact(InteractionType.Click);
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
