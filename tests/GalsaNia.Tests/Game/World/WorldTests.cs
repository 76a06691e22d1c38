using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Terrain;
using UnityEngine;
using Terrain = GalsaNia.Quatatia.Terrain.Terrain;
using Xunit;

namespace GalsaNia.Tests.Game.World
{
    /// <summary>
    /// The park's world: the player is a GameObject with its Dude, which the clips' root motion
    /// walks along the path to a tapped node.
    /// </summary>
    [Collection("UnityHost")]
    public class WorldTests : GameRun
    {
        [Fact]
        public void A_tap_on_a_node_four_cells_away_walks_the_player_there()
        {
            var dude = StartDude();
            var start = dude.ActualNavigationNode;

            ((Terrain)ServiceLocator.Instance.GetService<ITerrain>()).OnClicked(start.Center + new Vector3(4f, 0f, 0f), Vector3.up);

            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == start.X + 4 && !dude.Moving, 600, 0.05f));
            Assert.Equal(4, _published.Count(m => m.GetType().Name == "DudeMovedMessage"));
            Assert.Equal(start.Z, dude.ActualNavigationNode.Z);
        }

        /// <summary>Starts the game and runs until the player's Dude has started at its spawn point.</summary>
        private Dude StartDude()
        {
            Dude dude = null;
            Assert.True(RunUntil(() => (dude = UnityEngine.Object.FindObjectOfType<Dude>()) != null && dude.Initialized));
            return dude;
        }
    }
}
