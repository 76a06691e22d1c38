using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using Xunit;

namespace GalsaNia.Tests.Game.User
{
    /// <summary>
    /// The player's new name goes to the server, which keeps it; a name another player has, or an
    /// empty one, is refused with the state the friends window shows.
    /// </summary>
    [Collection("UnityHost")]
    public class UserNameTests : GameRun
    {
        [Theory]
        [InlineData("Gardener_Ann", true, null)]
        [InlineData("Tester_B", false, "user_exists")]
        [InlineData("", false, "same_name")]
        public void A_new_name_is_kept_by_the_server_unless_it_is_taken_or_empty(string name, bool success, string refusal)
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var user = (UserManager)ServiceLocator.Instance.GetService<IUserManager>();
            string kept = success ? name : user.User.Username;

            user.ChangeUserName(name);
            Assert.True(RunUntil(() => Of<UserNameChangedMessage>().Any()));

            var response = Of<UserNameChangedMessage>().Single().Response;
            Assert.Equal(success, response.Success);
            Assert.Equal(refusal ?? response.State, response.State);
            Assert.Equal(kept, user.User.Username);
            // The start's device has an account of its own, the last one.
            Assert.Equal(kept, (string)_host.Server.Data["users"]["accounts"].Last()["username"]);
        }
    }
}
