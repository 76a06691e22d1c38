/*
 * Removes every corn item from the server's profile before the game loads, then presses the
 * chicken's feed button. A corn notification pin must show and then go away. The chicken must get
 * no production timer, no error popup may show, and no feedAnimal command may be sent.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Park;
using GalsaNia.Tests.Game.ContextMenus;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Animals
{
    /// <summary>The chicken's feed button pressed with no corn in the inventory.</summary>
    [Collection("UnityHost")]
    public class FeedingTests : GameRun
    {
        [Fact]
        public void Feeding_without_corn_shows_the_corn_pin_and_feeds_nothing()
        {
            foreach (JObject slot in _host.Server.Data["users"]["accounts"][0]["profile"]["inventory"]["slots"])
            {
                // Empty slots hold no item object, so the type check skips them before the product
                // id is read.
                if (slot["item"] is JObject && (string)slot["item"]["product_id"] == "corn")
                {
                    slot["item"] = null;
                }
            }
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var chicken = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.ANIMALS).Single();

            Tap.Press(Tap.On(chicken));

            Pin pin = null;
            // The pin is stored while the condition is checked, for the checks that follow.
            Assert.True(RunUntil(() => (pin = Object.FindObjectsOfType<Pin>().SingleOrDefault(p => p.Config.PinBaseType == PinBaseType.Notification)) != null, 100, 0.05f));
            Assert.Equal("corn", pin.Config.IconName);
            Assert.Null(chicken.GetModule<AnimalDataProvider>().Data.CompletionTime);
            // The pin goes away on its own, without any tap, while the game runs.
            Assert.True(RunUntil(() => !Object.FindObjectsOfType<Pin>().Contains(pin), 10, 1f));
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Assert.DoesNotContain(_host.Server.ExecutedCommands, c => (string)c["command_name"] == "feedAnimal");
        }
    }
}
