/*
 * Drives the running game to check sound: the music source is watched from login through the
 * loading screen's end, and a villager's context menu is tapped while the default audio sources
 * are polled for the clip names each action plays. Both tests wait on game messages through
 * RunUntil before they act.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Tests.Game.ContextMenus;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.Sound
{
    /// <summary>
    /// The village's music loop ("dorf") and the villagers' greetings, whose clips the game's
    /// resource path (manifest_all, Resources/Sounds) loads on their first play.
    /// </summary>
    [Collection("UnityHost")]
    public class SoundTests : GameRun
    {
        [Fact]
        public void The_music_starts_once_the_loading_screen_hides_and_fades_in()
        {
            FadingAudioSource music = Object.FindObjectOfType<SoundConfig>().MusicAudioSource;
            Assert.True(RunUntil(() => Of<UserLoggedInMessage>().Any()));
            // Logged in but still behind the loading screen, the music source has no clip yet.
            Assert.Null(music.Clip);

            Assert.True(RunUntil(() => Of<LoadingScreenHiddenMessage>().Any()));
            // The predicate never holds, so this only advances the game by the given span, giving
            // the music time to start.
            RunUntil(() => false, 3);
            Assert.Equal("dorf", music.Clip.name);
            Assert.True(music.IsPlaying);
            Assert.True(music.Loop);

            // The volume is sampled right after the start and compared after another run of 10
            // steps of 0.5; a rise shows the fade-in.
            float started = music.Volume;
            RunUntil(() => false, 10, 0.5f);
            Assert.True(music.Volume > started);
        }

        /// <summary>A villager's context menu plays its greeting as it opens and, clicked, its farewell button plays the click's sound and the farewell.</summary>
        [Fact]
        public void A_tapped_villager_greets_and_bids_farewell()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var merchant = ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS)
                .Single(v => v.GetModule<VillagerDataProvider>().Data.TemplateId == "char_merchant");

            var menu = Tap.On(merchant);
            Assert.True(RunUntil(() => Played("char_merchant_hi")));
            // The farewell button is picked by its config's icon, not by its position in the menu.
            var bye = menu.GetComponentsInChildren<ContextMenuButton>().First(b => b.Config.Icon == "verabschieden");
            ((Button)bye.Button).OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(RunUntil(() => Played("button") && Played("char_merchant_bye")));
        }

        private static bool Played(string clip)
        {
            return Object.FindObjectOfType<SoundConfig>().DefaultAudioSources.Any(s => s.SFXName == clip);
        }
    }
}
