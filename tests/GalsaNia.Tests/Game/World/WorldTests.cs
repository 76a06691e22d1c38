using System.Linq;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Dialogues.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.World
{
    /// <summary>
    /// The park's world: the player is a GameObject with its Dude, which the clips' root motion
    /// walks along the path to a tapped node or the way the DPad is dragged; the taps and drags
    /// reach the scene's DPad as the EventSystem hands them on.
    /// </summary>
    [Collection("UnityHost")]
    public class WorldTests : GameRun
    {
        [Fact]
        public void A_tap_on_the_ground_four_cells_away_walks_the_player_there()
        {
            var dude = StartDude();
            TapThroughDialogue();
            var start = dude.ActualNavigationNode;

            var tap = Pointer(Camera.main.WorldToScreenPoint(start.Center + new Vector3(4f, 0f, 0f)));
            Object.FindObjectOfType<DPad>().OnPointerDown(tap);
            Object.FindObjectOfType<DPad>().OnPointerUp(tap);

            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == start.X + 4 && !dude.Moving, 600, 0.05f));
            Assert.Equal(4, _published.Count(m => m.GetType().Name == "DudeMovedMessage"));
            Assert.Equal(start.Z, dude.ActualNavigationNode.Z);
        }

        /// <summary>Up on the screen is away from the camera, across the ground.</summary>
        [Fact]
        public void A_drag_up_on_the_pad_walks_the_player_away_from_the_camera()
        {
            var dude = StartDude();
            TapThroughDialogue();
            Vector3 start = dude.transform.position;

            var drag = Pointer(new Vector2(512f, 384f));
            Object.FindObjectOfType<DPad>().OnPointerDown(drag);
            drag.position += new Vector2(0f, 100f);
            RunUntil(() => false, 30, 0.05f);
            Object.FindObjectOfType<DPad>().OnPointerUp(drag);

            Assert.True(dude.transform.position.z > start.z + 1f);
            Assert.Equal(start.y, dude.transform.position.y, 1);
        }

        private static PointerEventData Pointer(Vector2 position)
        {
            return new PointerEventData(EventSystem.current) { position = position };
        }

        /// <summary>The player's taps on the dialogue bubble (the welcome dialogue) until it closes.</summary>
        private void TapThroughDialogue()
        {
            GameObject clickArea = Object.FindObjectOfType<DialogueViewModel>().ClickArea;
            RunUntil(() => clickArea.activeInHierarchy, 60);
            while (clickArea.activeInHierarchy)
            {
                clickArea.GetComponent<Button>().onClick.Invoke();
                RunUntil(() => false, 2);
            }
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
