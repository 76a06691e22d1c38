using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.Modules.Follower.Abilities;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Tests.Game.ContextMenus;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Tests.Game.World;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Followers
{
    /// <summary>
    /// The player's treasure-hunting dog, chosen through the follow button of its context menu,
    /// walks after the walking player.
    /// Walking to the treasure and digging needs the dog's animated prefab (its agent controller
    /// is art); the dig ends in the treasure module's DropLoot, which runs here as the behaviour
    /// calls it.
    /// </summary>
    [Collection("UnityHost")]
    public class FollowersTests : GameRun
    {
        [Fact]
        public void A_chosen_follower_follows_and_digs_up_loot_from_its_table()
        {
            var dog = Start();

            var menu = Tap.On(dog.Owner);
            Assert.IsType<VillagerContextMenu>(menu);
            Tap.Press(menu, "follow_me");

            Assert.Same(dog, FollowerDataProvider.ActiveFollower);
            Assert.True(dog.Data.Active);
            Assert.True(RunUntil(() => Command("selectFollower") != null));
            Assert.Equal("5a0000000000000000000901", (string)Command("selectFollower")["follower_instance_id"]);

            // The player walks from the dog to a tapped node six cells east and two south of his spawn point, clear of the benches; the dog walks after him.
            GalsaNia.Quatatia.Dude.Dude dude = null;
            Assert.True(RunUntil(() => (dude = UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>()) != null && dude.Initialized));
            Ground.Tap(dude.SpawnNode.Center + new Vector3(6f, 0f, -2f));
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 26 && !dude.Moving
                && dog.Owner.Spatial.Cell.Distance(PlayerModule.Instance.Owner.Spatial.Cell) <= 2, 600, 0.05f));

            // Choosing it starts the hunt's cooldown; once it has run out the dog digs.
            Assert.InRange(dog.Data.TreasureData.CompletionTime.GetRemainingSeconds(), 3590, 3600);
            dog.Data.TreasureData.CompletionTime = EpochTime.NOW();
            dog.Owner.GetModule<TreasureHuntModule>().DropLoot();

            var loot = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal(new object[] { "stone", 2, dog.Owner.Spatial.Cell.X }, new object[] { loot.ProductId, loot.Amount, loot.CellX });
            Assert.InRange(dog.Data.TreasureData.CompletionTime.GetRemainingSeconds(), 3590, 3600);
            Assert.True(RunUntil(() => Command("dropTreasure") != null));
        }

        /// <summary>A dog that is not following, or whose hunt's cooldown (started as it was chosen) still runs, digs up nothing.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_follower_at_home_or_cooling_down_digs_up_nothing(bool follows)
        {
            var dog = Start();
            if (follows)
            {
                Tap.Press(Tap.On(dog.Owner), "follow_me");
            }

            dog.Owner.GetModule<TreasureHuntModule>().DropLoot();

            Assert.Empty(ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark);
            RunUntil(() => false, 30);
            Assert.Null(Command("dropTreasure"));
        }

        /// <summary>Starts the game with the data's dog at home and its loot table of five stones.</summary>
        private FollowerDataProvider Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.FOLLOWER)
                .Select(e => e.GetModule<FollowerDataProvider>()).Single(f => f.Data.FollowerId == "follower_dog");
        }

        private JObject Command(string name)
        {
            return _host.Server.ExecutedCommands.FirstOrDefault(c => (string)c["command_name"] == name);
        }
    }
}
