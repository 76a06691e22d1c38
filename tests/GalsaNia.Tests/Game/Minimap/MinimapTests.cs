using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Modules.Minimap.Scripts;
using Xunit;
using static GalsaNia.Tests.Game.WindowViews;

namespace GalsaNia.Tests.Game.Minimap
{
    /// <summary>The minimap, opened from the menu in the village, whose park holds two unopened chests.</summary>
    [Collection("UnityHost")]
    public class MinimapTests : GameRun
    {
        [Fact]
        public void The_minimap_names_the_village_and_counts_its_opened_chests()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickMenu("MiniMap");
            var minimap = Shown<MinimapWindow>();

            Assert.Equal("minimap_title_village", Text(minimap, "Title"));
            Assert.Equal("0/2", Text(minimap, "MapLootPercent/Text"));
        }

        /// <summary>The village's map shows without fog; its overlay marks the park's chest and fishing spot where the map draws their cells.</summary>
        [Fact]
        public void The_minimap_marks_the_parks_chest_and_fishing_spot()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickMenu("MiniMap");
            var map = Shown<MinimapWindow>().Minimap;

            Assert.True(RunUntil(() => map.IsInitialized && map.Overlay.MarkerNode.GetComponentsInChildren<MiniMapMarker>().Any()));
            Assert.False(map.FogOfWar.gameObject.activeSelf);
            var marked = map.Overlay.MarkerNode.GetComponentsInChildren<MiniMapMarker>().Where(m => m.MarkedEntity != null).ToList();
            Assert.Contains(marked, m => m.MarkedEntity.HasModule<ContainerDataProvider>());
            var spot = marked.Single(m => m.MarkedEntity.HasModule<FishingSpotDataProvider>());
            Assert.Equal((UnityEngine.Vector3)map.GetPositionOnMinimap(spot.MarkedEntity.Spatial.CenterCell), spot.transform.localPosition);
        }
    }
}
