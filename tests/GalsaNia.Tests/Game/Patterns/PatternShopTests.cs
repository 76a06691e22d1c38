using System.Linq;
using GalsaNia.Core.Application;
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
            _host.Server.Data["users"]["accounts"][0]["profile"]["advisor"]["unlocked"] = true;
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            ClickProfession<VillagerColorShopModule>();
            var shop = Shown<PatternShopWindow>();
            Assert.Equal("pattern_category_pattern_name", Text(shop, "Title"));

            Switch(shop, "Toggles/Color");

            Assert.Equal("pattern_category_color_name", Text(shop, "Title"));
            Assert.False(shop.transform.Find("Toggles/Pattern").GetComponent<UnityEngine.UI.Toggle>().isOn);
        }
    }
}
