using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Sound
{
    /// <summary>
    /// The village's music loop ("dorf"), whose clip the game's resource path (manifest_all,
    /// Resources/Sounds) loads on its first play, through the scene's music source.
    /// </summary>
    [Collection("UnityHost")]
    public class SoundTests : GameRun
    {
        [Fact]
        public void The_music_starts_once_the_loading_screen_hides_and_fades_in()
        {
            FadingAudioSource music = Object.FindObjectOfType<SoundConfig>().MusicAudioSource;
            Assert.True(RunUntil(() => Of<UserLoggedInMessage>().Any()));
            Assert.Null(music.Clip);

            Assert.True(RunUntil(() => Of<LoadingScreenHiddenMessage>().Any()));
            RunUntil(() => false, 3);
            Assert.Equal("dorf", music.Clip.name);
            Assert.True(music.IsPlaying);
            Assert.True(music.Loop);

            float started = music.Volume;
            RunUntil(() => false, 10, 0.5f);
            Assert.True(music.Volume > started);
        }

        /// <summary>The settings window's music toggle, saved: the music goes silent, the sound effects stay.</summary>
        [Fact]
        public void The_music_toggle_silences_the_music()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var settings = ServiceLocator.Instance.GetService<ISettingsManager>();
            float sfx = ServiceLocator.Instance.GetService<ISoundManager>().SFXVolume;

            settings.Settings.MusicEnabled = false;
            settings.SaveSettings(settings.Settings);

            Assert.Equal(-80f, ServiceLocator.Instance.GetService<IMusicManager>().MusicVolume);
            Assert.Equal(sfx, ServiceLocator.Instance.GetService<ISoundManager>().SFXVolume);
        }
    }
}
