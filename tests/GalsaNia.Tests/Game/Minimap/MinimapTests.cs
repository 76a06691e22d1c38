using System.Linq;
using GalsaNia.Core.Application;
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
    }
}
