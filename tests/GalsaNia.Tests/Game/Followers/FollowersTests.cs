using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Follower;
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
    /// walks after the walking player. Once the player has moved 100 cells and the hunt's
    /// cooldown (started as the dog is chosen) has run out, the following dog points, walks to a
    /// node near the player and digs up loot from its table.
    /// </summary>
    [Collection("UnityHost")]
    public class FollowersTests : GameRun
    {
        [Fact]
        public void A_chosen_follower_follows_and_digs_up_nothing_while_its_hunt_cools_down()
        {
            var dog = Start();

            var menu = Tap.On(dog.Owner);
            Assert.IsType<VillagerContextMenu>(menu);
            Tap.Press(menu, "follow_me");

            Assert.Same(dog, FollowerDataProvider.ActiveFollower);
            Assert.True(dog.Data.Active);
            Assert.True(RunUntil(() => Command("selectFollower") != null));
            Assert.Equal("5a0000000000000000000901", (string)Command("selectFollower")["follower_instance_id"]);

            // The player walks to a tapped node six cells east and two south, clear of the benches; the dog walks after him.
            Walk(1);
            Assert.True(RunUntil(() => dog.Owner.Spatial.Cell.Distance(PlayerModule.Instance.Owner.Spatial.Cell) <= 2, 600, 0.05f));

            Assert.InRange(dog.Data.TreasureData.CompletionTime.GetRemainingSeconds(), 3590, 3600);
            Walk(100);
            Assert.Empty(ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark);
            Assert.Null(Command("dropTreasure"));
            // A tap where the dog has followed the player to reaches it there; the player taps again
            // while the advisor, who follows him too, stands in front of it.
            var body = ((MeshRenderModule)dog.Owner.Renderer).PrefabInstance.transform;
            Assert.True(RunUntil(() =>
            {
                Ground.Tap(body.position + Vector3.up * 0.5f);
                return RunUntil(() => Object.FindObjectOfType<VillagerContextMenu>() != null, 100, 0.05f);
            }, 10));
        }

        /// <summary>The dog following the player (his own state at the start) with its hunt ready digs once he has walked, and its cooldown starts again.</summary>
        [Fact]
        public void A_following_dog_whose_hunt_is_ready_digs_up_loot_from_its_table_after_the_players_walk()
        {
            var data = _host.Server.Data["users"]["accounts"][0]["profile"]["followers"][0];
            data["active"] = true;
            data["treasure_data"]["completion_time"] = 1700000000;
            var dog = Start();

            Walk(100);

            Assert.True(RunUntil(() => Command("dropTreasure") != null, 600, 0.05f));
            var loot = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark.Single();
            Assert.Equal(new object[] { "stone", 2 }, new object[] { loot.ProductId, loot.Amount });
            Assert.InRange(dog.Data.TreasureData.CompletionTime.GetRemainingSeconds(), 3590, 3600);
        }

        [Fact]
        public void A_follower_at_home_digs_up_nothing()
        {
            Start();

            Walk(100);

            Assert.Empty(ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark);
            Assert.Null(Command("dropTreasure"));
        }

        /// <summary>
        /// Taps the ground six cells east and two south of the player's spawn point, then four west and two
        /// south, in turn, each walked to its end, until he has moved the given number of cells.
        /// </summary>
        private void Walk(int cells)
        {
            GalsaNia.Quatatia.Dude.Dude dude = null;
            Assert.True(RunUntil(() => (dude = UnityEngine.Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>()) != null && dude.Initialized));
            var start = dude.SpawnNode;
            for (int i = 0; _published.Count(m => m.GetType().Name == "DudeMovedMessage") < cells; i++)
            {
                int x = start.X + (i % 2 == 0 ? 6 : -4);
                // A tap that the dog or the advisor, standing on the spot, takes is given again.
                Assert.True(RunUntil(() =>
                {
                    Ground.Tap(start.Center + new Vector3(x - start.X, 0f, -2f));
                    return RunUntil(() => dude.ActualNavigationNode.X == x && !dude.Moving, 300, 0.05f);
                }, 5));
            }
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
