using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.DailyMap.Portal;
using GalsaNia.Quatatia.Modules.DailyMap.Scripts;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using Xunit;

namespace GalsaNia.Tests.Game.DailyMap
{
    /// <summary>The open daily map portal closed from its popup: the result popup waits for the server's result and shows it.</summary>
    [Collection("UnityHost")]
    public class DailyMapResultTests : GameRun
    {
        [Fact]
        public void Closing_the_portal_shows_the_result_popup()
        {
            _host.Server.Data["users"]["accounts"][0]["profile"]["next_portal_opens"] = 1700000000;
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            var portal = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS)
                .Select(e => e.GetModule<PortalModule>()).Single(p => p != null);

            Assert.True(portal.EntityClicked(true));
            Popups.Click(0);

            Assert.True(RunUntil(() => Popups.Shown is DailyMapResultNotification, 60, 0.1f));
            var result = (DailyMapResultNotification)Popups.Shown;
            Assert.True(RunUntil(() => result.ResultState.activeSelf, 120, 0.25f));
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
        }
    }
}
