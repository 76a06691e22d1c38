/*
 * Opens the character window through the player portrait's button and checks what it shows and
 * where its controls lead. The first test checks the refill button's offer after one energy is
 * spent. The second opens the equipped helmet's sockets popup. The third drags a skill from the
 * inventory bar into the helmet's socket, where a confirmation popup approves it before the server
 * gets socketEquipment.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park.MaterialSupplier;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GalsaNia.Tests.Game.Windows.WindowControls;

namespace GalsaNia.Tests.Game.Character
{
    /// <summary>The character window that the player's portrait opens: name, energy, level and combat stats.</summary>
    [Collection("UnityHost")]
    public class CharacterTests : GameRun
    {
        [Fact]
        public void The_portrait_opens_the_character_window_whose_refill_button_offers_the_energy_spent()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // A tree chopped costs one energy.
            var tree = Object.FindObjectsOfType<GameEntityComponent>().Single(c => c.GameEntity.HasModule<MaterialSupplierDataProvider>()
                && c.GameEntity.GetModule<MaterialSupplierDataProvider>().Template.Id == "supplier_tree");
            ContextMenus.Tap.On(tree.GameEntity);
            // The chop happens only once the player has walked to the tree, so frames run until
            // energy drops from 20 to 19.
            Assert.True(RunUntil(() => ServiceLocator.Instance.GetService<IEnergyManager>().EnergyData.CurrentEnergy == 19f, 600, 0.05f));

            GameObject.Find("PlayerPortrait").GetComponent<Button>().onClick.Invoke();

            var window = Shown<CharacterWindow>();
            IUser user = ServiceLocator.Instance.GetService<IUserManager>().User;
            Assert.Equal(user.Username, window.Title.text);
            Assert.Equal("19/20", window.LifeProgressBar.FillText.text);
            // The stats panel holds one child per combat stat of the user.
            Assert.Equal(user.CombatData.Stats.Count(), window.CombatantView.StatsConfig.LayoutGroup.transform.childCount);
            // Earlier messages are cleared so that only the refill button's popup is counted.
            _published.Clear();
            Click(window, "RefillEnergy");
            Assert.Single(Of<ShowPopupMessage>());

            Popups.Click(0);
            Assert.True(RunUntil(() => window.LifeProgressBar.FillText.text == "20/20", 600, 0.1f));
            Click(window, "RefillEnergy");
            // The messages are not cleared again, so the one popup counted is still the first:
            // pressing refill at full energy adds no popup.
            Assert.Single(Of<ShowPopupMessage>());
        }

        [Fact]
        public void The_equipped_helmet_opens_its_sockets_popup()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            GameObject.Find("PlayerPortrait").GetComponent<Button>().onClick.Invoke();

            Click(Shown<CharacterWindow>(), "Combatant/Head");

            var popup = Assert.IsType<EquipmentSocketNotification>(Popups.Shown);
            Assert.Equal("helmet_leather", popup.SlotVM.Slot.Item.ProductId);
            // Only one socket view is active for the leather helmet, and it is empty.
            var socket = popup.GetComponentsInChildren<EquipmentSocketViewModel>().Single(s => s.gameObject.activeSelf);
            Assert.Null(socket.Socket.Item);
            // The socket belongs to the same equipment object that the helmet item carries as
            // extension data.
            Assert.Same(popup.SlotVM.Slot.Item.GetExtensionData<IEquipment>(), socket.Socket.Equipment);
        }

        [Fact]
        public void A_skill_dragged_from_the_inventory_bar_into_the_helmets_socket_is_socketed()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            GameObject.Find("PlayerPortrait").GetComponent<Button>().onClick.Invoke();
            Click(Shown<CharacterWindow>(), "Combatant/Head");
            var socket = Popups.Shown.GetComponentsInChildren<EquipmentSocketViewModel>().Single(s => s.gameObject.activeSelf);
            var skill = GalsaNia.Quatatia.Modules.Inventory.InventoryWidget.Instance.GetComponentsInChildren<GalsaNia.Quatatia.Modules.Inventory.InventorySlotViewModel>()
                .Single(s => s.Slot.Item != null && s.Slot.Item.ProductId == "skill_strike");
            // The source slot is kept so it can be checked for emptiness after the drag.
            var from = skill.Slot;

            Drag.Onto(skill, socket);
            // The confirmation, of a higher priority, puts the sockets' popup back into the queue, which shows it again once the confirmation closes.
            Assert.Equal(new[] { typeof(EquipmentSocketNotification) }, Object.FindObjectOfType<PopupManager>().PopupQueue.Select(p => p.Type));
            Popups.Click(0);

            // The wait lasts until the server has the socket command and the sockets' popup is
            // back on screen.
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "socketEquipment") && Popups.Shown is EquipmentSocketNotification, 600, 0.1f));

            Assert.Equal("skill_strike", socket.Socket.Item.ProductId);
            // The skill has moved out of its inventory slot into the socket.
            Assert.Null(from.Item);
        }
    }
}
