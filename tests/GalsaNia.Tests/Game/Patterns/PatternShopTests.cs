/*
 * Checks the pattern shop window and patterning a placed bench. The first test opens the window
 * through the colour-shop villager's profession button and switches its category tab. The second
 * test finds the bench on cell 22,20 and waits for its mesh prefab to exist. It then drags
 * pattern_stripes onto that cell and confirms the popup. Finally it checks the changePattern
 * command, the texture on the mesh's material and the pattern stored in the entity's park data.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.Park;
using GalsaNia.Quatatia.Modules.Items.Patterns.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Patterns
{
    /// <summary>The pattern shop and its category tabs.</summary>
    [Collection("UnityHost")]
    public class PatternShopTests : GameRun
    {
        [Fact]
        public void The_pattern_shop_opens_on_patterns_and_its_tab_switches_to_colors()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // The profession button of the villager with the colour-shop module opens the pattern
            // shop window.
            ClickProfession<VillagerColorShopModule>();
            var shop = Shown<PatternShopWindow>();
            // Titles are compared as raw localization keys, not as translated text.
            Assert.Equal("pattern_category_pattern_name", Text(shop, "Title"));

            // The Color toggle replaces the title, and the Pattern toggle is switched off with it.
            Switch(shop, "Toggles/Color");

            Assert.Equal("pattern_category_color_name", Text(shop, "Title"));
            Assert.False(shop.transform.Find("Toggles/Pattern").GetComponent<UnityEngine.UI.Toggle>().isOn);
        }

        /// <summary>
        /// A pattern dragged from the inventory bar onto the bench (its placeholder texture marks the
        /// first pattern area) and confirmed textures the bench's mesh and is sent.
        /// </summary>
        [Fact]
        public void A_pattern_dragged_onto_the_bench_and_confirmed_textures_its_mesh()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // Single throws unless exactly one decoration stands on cell 22,20.
            var bench = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.DECORATIONS)
                .Single(e => e.Spatial.Cell == Cell.GetCell(22, 20));
            // The prefab instance can still be null just after initialization; without this wait,
            // the mesh lookup below would fail.
            Assert.True(RunUntil(() => (bench.Renderer as MeshRenderModule).PrefabInstance != null));
            var pattern = ServiceLocator.Instance.GetService<IInventoryManager>().GetSlotForProduct("pattern_stripes");

            // The pattern is dropped at the centre of the bench's cell, computed the same way as
            // for bench placement.
            Drag.ToPark(InventoryWidget.Instance.GetComponentsInChildren<InventorySlotViewModel>().Single(s => s.Slot == pattern), PlacingTests.Point(22, 20));
            // Dropping raises a confirmation popup; its first button confirms.
            Assert.True(RunUntil(() => Popups.Shown is StandardNotification, 60, 0.1f));
            Popups.Click(0);

            // The pattern change counts as sent once changePattern appears in the server log.
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "changePattern"), 600, 0.1f));
            var mesh = (bench.Renderer as MeshRenderModule).PrefabInstance.GetComponentInChildren<UnityEngine.MeshRenderer>();
            // The first pattern slot of the material now holds a texture.
            Assert.NotNull(mesh.material.GetTexture("_PatternTex1"));
            // The entity's data keeps a single pattern, whose texture is named "stripes".
            Assert.Equal("stripes", bench.GetModule<ParkObjectDataProvider>().Data.Patterns.Single().PatternTexture);
        }
    }
}
