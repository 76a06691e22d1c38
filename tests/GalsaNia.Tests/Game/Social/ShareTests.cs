using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Social.Notifications;
using GalsaNia.Quatatia.Modules.Social.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Game.Social
{
    /// <summary>
    /// The Facebook share from the HUD's camera: the shutter takes the picture, the share popup
    /// shows it, and its Share asks Facebook, whose sign-in the stand-in refuses; the next picture
    /// is offered again, and its close button closes it.
    /// </summary>
    [Collection("UnityHost")]
    public class ShareTests : GameRun
    {
        [Fact]
        public void Each_picture_taken_with_the_shutter_is_offered_to_share_and_the_refused_sign_in_is_told()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            var camera = Object.FindObjectOfType<ScreenshotUtil>();

            WindowViews.Click(camera, "Open");
            Assert.True(camera.transform.Find("Overlay").gameObject.activeSelf);
            Assert.False(camera.transform.Find("Open").gameObject.activeSelf);
            WindowViews.Click(camera, "Overlay/Shutter");

            Assert.True(RunUntil(() => Popups.Shown is FacebookShareNotification, 60, 0.1f));
            Assert.True(camera.transform.Find("Open").gameObject.activeSelf);
            Assert.Equal(1200, ((FacebookShareNotification)Popups.Shown).ScreenshotContainer.texture.width);
            Popups.Click("Share");
            Assert.True(RunUntil(() => Popups.Shown is StandardNotification, 60, 0.1f));
            Assert.Equal(Loca.Get("general_error"), Of<ShowPopupMessage>().Last().Data.Title);

            Popups.Click(0);
            Assert.True(RunUntil(() => Popups.Shown == null, 60, 0.1f));
            WindowViews.Click(camera, "Open");
            WindowViews.Click(camera, "Overlay/Shutter");
            Assert.True(RunUntil(() => Popups.Shown is FacebookShareNotification, 60, 0.1f));
            Popups.Click("CloseButton");
            Assert.True(RunUntil(() => Popups.Shown == null, 60, 0.1f));
        }
    }
}
