using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Dialogues.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Extension.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;
using Object = UnityEngine.Object;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Combat.Notifications;
using GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Modules;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Tests.Game.ContextMenus;
using Xunit;

namespace GalsaNia.Tests.Game.World
{
    /// <summary>
    /// The park's world: the player is a GameObject with its Dude, which the clips' root motion
    /// walks along the path to a tapped node or the way the DPad is dragged; the taps and drags
    /// reach the scene's DPad as the EventSystem hands them on.
    /// </summary>
    [Collection("UnityHost")]
    public class WorldTests : GameRun
    {
        [Fact]
        public void A_tap_on_the_ground_four_cells_away_walks_the_player_there()
        {
            var dude = StartDude();
            TapThroughDialogue();
            var start = dude.ActualNavigationNode;

            Ground.Tap(start.Center + new Vector3(4f, 0f, 0f));

            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == start.X + 4 && !dude.Moving, 600, 0.05f));
            Assert.Equal(4, _published.Count(m => m.GetType().Name == "DudeMovedMessage"));
            Assert.Equal(start.Z, dude.ActualNavigationNode.Z);
        }

        /// <summary>Up on the screen is away from the camera, across the ground.</summary>
        [Fact]
        public void A_drag_up_on_the_pad_walks_the_player_away_from_the_camera()
        {
            var dude = StartDude();
            TapThroughDialogue();
            Vector3 start = dude.transform.position;

            var drag = new PointerEventData(EventSystem.current) { position = new Vector2(512f, 384f) };
            Object.FindObjectOfType<DPad>().OnPointerDown(drag);
            drag.position += new Vector2(0f, 100f);
            RunUntil(() => false, 30, 0.05f);
            Object.FindObjectOfType<DPad>().OnPointerUp(drag);

            Assert.True(dude.transform.position.z > start.z + 1f);
            Assert.Equal(start.y, dude.transform.position.y, 1);
        }

        /// <summary>The player's taps on the dialogue bubble (the welcome dialogue, a farewell) until it closes.</summary>
        private void TapThroughDialogue()
        {
            GameObject clickArea = Object.FindObjectOfType<DialogueViewModel>().ClickArea;
            RunUntil(() => clickArea.activeInHierarchy, 60);
            while (clickArea.activeInHierarchy)
            {
                clickArea.GetComponent<Button>().onClick.Invoke();
                RunUntil(() => false, 2);
            }
        }

        /// <summary>
        /// The merchant at the park's north-east and, beyond one walk's reach, the locked extension's
        /// point at its eastern edge: a tap on the merchant walks the player next to him and shows his
        /// menu; after a tapped walk east a tap on the point walks him onto it and its bought.
        /// </summary>
        [Fact]
        public void The_merchant_and_the_extension_point_are_walked_to_by_taps_and_the_extension_bought()
        {
            var dude = StartDude();
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var merchant = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(e => e.GetModule<VillagerDataProvider>().Template.Id == "char_merchant");

            Assert.NotNull(Tap.On(merchant));
            Assert.Equal(1, dude.Entity.Spatial.Cell.Distance(merchant.Spatial.Cell));

            Ground.Tap(new Vector3(30.5f, 0f, -20.5f));
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 30 && !dude.Moving, 600, 0.05f));
            TapThroughDialogue(); // the merchant's farewell, said as the walk closed his menu
            var point = Object.FindObjectsOfType<ExtensionPoint>().Single(p => p.Extension.id == "ext_east");
            Tap.At(point);
            // The start's news, advert and plain news, when they show on the way, are closed by their buttons; the
            // boar that meets the player at the dark edge is fled from, and the point tapped again.
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                if (Popups.Shown is CombatEncounterNotification && Popups.Shown.GetComponent<Animator>().GetBool("IsOpen"))
                {
                    Popups.Click("Flee");
                    RunUntil(() => Popups.Shown == null, 60, 0.05f);
                    Tap.At(point);
                }
                return Popups.Shown is StandardNotification;
            }, 1200, 0.05f));
            Popups.Click(0);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "buyExtension")));

            Assert.Equal(new[] { 36, 20 }, new[] { dude.Entity.Spatial.Cell.X, dude.Entity.Spatial.Cell.Y });
        }

        /// <summary>
        /// The log barricade at the park's south-east, beyond one walk's reach: after a tapped walk
        /// towards it a tap on it walks the player next to it and asks; confirmed, it is bought.
        /// </summary>
        [Fact]
        public void The_barricade_is_walked_to_by_a_tap_and_bought()
        {
            var dude = StartDude();
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var barricade = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BARRICADES).Single();
            Assert.Single(barricade.GetModules<Quatatia.Modules.Interaction.EntityInteractionModule>());

            Ground.Tap(new Vector3(30.5f, 0f, -26.5f));
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 30 && !dude.Moving, 600, 0.05f));
            Tap.On(barricade);
            Assert.True(RunUntil(() =>
            {
                Popups.CloseNews();
                return Popups.Shown is StandardNotification;
            }, 1200, 0.05f));
            Popups.Click(0);

            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "unlockObject")));
            Assert.False(barricade.GetModule<BarricadeDataProvider>().Locked);
            Assert.Equal(1, dude.Entity.Spatial.Cell.Distance(barricade.Spatial.Cell));
        }

        /// <summary>
        /// The lever puzzle at the park's south-west: after a tapped walk towards it a tap on the
        /// lever walks the player to it and he pulls it; the server hears of it and the gate opens.
        /// </summary>
        [Fact]
        public void The_puzzle_is_solved_by_its_lever_pulled_by_a_tap()
        {
            var dude = StartDude();
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var views = Object.FindObjectsOfType<GameEntityComponent>();
            var lever = views.Single(c => c.GameEntity.HasModule<SwitchDataProvider>());
            var gate = views.Single(c => c.GameEntity.HasModule<TriggerableDataProvider>()).GameEntity.GetModule<TriggerableDataProvider>();
            Assert.True(gate.HasVisualState("default"));

            Ground.Tap(new Vector3(12.5f, 0f, -27.5f));
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 12 && !dude.Moving, 600, 0.05f));
            Tap.On(lever.GameEntity);

            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updatePuzzlePart"), 600, 0.05f));
            Assert.True(lever.GameEntity.GetModule<SwitchDataProvider>().IsActivated());
            Assert.True(gate.HasVisualState("triggered"));
            Assert.Equal(1, dude.Entity.Spatial.Cell.Distance(lever.GameEntity.Spatial.Cell));
        }

        /// <summary>
        /// The mailbox (with the data's mail) north-west of the spawn point: walked next to, its
        /// trigger shows the mail pin, whose tap opens the mailbox window; walked away from, it hides.
        /// </summary>
        [Fact]
        public void The_mailboxs_pin_shows_next_to_it_opens_the_mailbox_by_a_tap_and_hides_away_from_it()
        {
            var dude = StartDude();
            System.Func<Pin> mailPin = () => Object.FindObjectsOfType<Pin>().FirstOrDefault(p => p.PinType == "mail_pin" && p.gameObject.activeInHierarchy);
            Assert.Null(mailPin());

            Ground.Tap(new Vector3(18.5f, 0f, -19.5f));
            Assert.True(RunUntil(() => mailPin() != null, 600, 0.05f));
            mailPin().GetComponent<Button>().onClick.Invoke();
            Windows.WindowControls.Click(Windows.WindowControls.Shown<MailboxWindow>(), "Close");

            Ground.Tap(new Vector3(16.5f, 0f, -22.5f));
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 16 && !dude.Moving, 600, 0.05f));
            Assert.Null(mailPin());
        }

        /// <summary>Starts the game and runs until the player's Dude has started at its spawn point.</summary>
        private Dude StartDude()
        {
            Dude dude = null;
            Assert.True(RunUntil(() => (dude = UnityEngine.Object.FindObjectOfType<Dude>()) != null && dude.Initialized));
            return dude;
        }
    }
}
