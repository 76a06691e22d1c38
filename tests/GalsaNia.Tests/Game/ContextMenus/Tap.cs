using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Tests.Game.Dialogues;
using GalsaNia.Tests.Game.World;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game.ContextMenus
{
    /// <summary>
    /// The player's tap on an entity of the park and on the buttons of the context menu it shows.
    /// The tap goes where the screen shows the entity's view, through the scene's DPad, whose ray
    /// reaches the view's collider; the player walks there in game time and the walk's end clicks
    /// the entity. The menu and its buttons are the live ones that the scene's ContextMenuManager
    /// laid from their prefabs.
    /// </summary>
    public static class Tap
    {
        /// <summary>
        /// Taps the entity's view once it and the player show, again each second while the player
        /// has not set off towards it; a dialogue's bubble, which takes the taps on the park while
        /// it shows, is tapped away first. Runs frames until the walk's end has clicked the entity
        /// (at most 60 game seconds); returns the context menu it shows, or null.
        /// </summary>
        public static ContextMenuBase On(GameEntity entity)
        {
            bool clicked = false, setOff = false;
            var bus = ServiceLocator.Instance.GetService<IMessageBus>();
            var clicks = bus.Subscribe<GameEntityClickedMessage>(m => clicked |= m.Entity == entity);
            var walks = bus.Subscribe<MoveAndDoSomethingMessage>(m => setOff = true);
            for (int frame = 0; frame < 1200 && !clicked; frame++)
            {
                var dude = Object.FindObjectOfType<Dude>();
                var view = Object.FindObjectsOfType<GameEntityComponent>().SingleOrDefault(c => c.GameEntity == entity);
                if (Bubble.Area != null)
                {
                    Bubble.Click();
                }
                else if (frame % 20 == 0 && !setOff && dude != null && dude.Initialized && view != null)
                {
                    At(view);
                }
                UnityHost.Step(0.05f);
            }
            bus.Unsubscribe(clicks);
            bus.Unsubscribe(walks);
            return Object.FindObjectOfType<ContextMenuBase>();
        }

        /// <summary>Taps where the screen shows the view, once the camera rests: the middle of its collider (of a mesh collider's corners).</summary>
        public static void At(Component view)
        {
            Ground.Rest();
            var box = view.GetComponentsInChildren<BoxCollider>().FirstOrDefault(c => !c.isTrigger);
            var mesh = view.GetComponentInChildren<MeshCollider>();
            Ground.Tap(box != null ? box.bounds.center
                : mesh.transform.TransformPoint(mesh.sharedMesh.vertices.Aggregate(Vector3.zero, (sum, v) => sum + v) / mesh.sharedMesh.vertices.Length));
        }

        /// <summary>Presses the shown menu's button whose icon is given (the first shown one when none is).</summary>
        public static void Press(ContextMenuBase menu, string icon = null)
        {
            var button = menu.GetComponentsInChildren<ContextMenuButton>().First(b => icon == null || b.Config.Icon == icon);
            ((Button)button.Button).onClick.Invoke();
        }
    }
}
