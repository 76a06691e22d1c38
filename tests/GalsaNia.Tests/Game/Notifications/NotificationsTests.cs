using System.Linq;
using Alvario.Stonies.Tracking.CrossPromotion;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.News;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.Notifications
{
    /// <summary>
    /// Popups through the scene's PopupManager; closing a popup ends with its close animation's
    /// event, OnClosed.
    /// </summary>
    [Collection("UnityHost")]
    public class NotificationsTests : GameRun
    {
        private PopupManager _popups
        {
            get { return Object.FindObjectOfType<PopupManager>(); }
        }

        [Fact]
        public void A_news_and_an_advert_with_their_pictures_and_a_plain_news_from_the_server_show_once_and_are_marked_fetched_when_closed()
        {
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));

            RunUntil(() => false, 16, 1f);
            Assert.True(RunUntil(() => _popups.ActivePopup != null));
            var news = (NewsData)_popups.ActivePopup.Data;
            Assert.Equal(new[] { "Harvest festival", "Double carrots today" }, new[] { news.Title, news.Content });
            // Its picture comes from the CDN through the scene's TextureLoader.
            var shown = (NewsNotification)_popups.ActiveNotification();
            Assert.True(RunUntil(() => shown.BackgroundTexture.texture != null));
            Assert.Equal(512, shown.BackgroundTexture.texture.width);

            ClickOk();
            // Then the advert, its banner from the CDN too; its close button closes it.
            var advert = (CrossPromotionNotification)_popups.ActiveNotification();
            Assert.True(RunUntil(() => advert.BackgroundTexture.texture != null));
            // Its open transition brings it in; the banner fits the screen's height.
            Assert.True(RunUntil(() => advert.GetComponent<CanvasGroup>().alpha == 1f, 30, 0.1f));
            Assert.Equal(720f, advert.GetComponent<RectTransform>().rect.height);
            WindowViews.Click(advert, "CloseButton");
            // Then the plain news, in the first news' popup: its default background, not the first one's picture.
            Assert.True(RunUntil(() => _popups.ActiveNotification() == (INotification)shown, 30, 0.1f));
            Assert.Equal("Market day", _popups.ActivePopup.Data.Title);
            Assert.True(shown.DefaultBackground.gameObject.activeInHierarchy);
            Assert.False(shown.BackgroundTexture.gameObject.activeInHierarchy);
            ClickOk();
            // The lazy batch marks the three fetched; the next simulation tick, a minute on, polls the
            // server again and shows none of them again. Requests and pictures are awaited in frames of
            // real time: game seconds running on while a request is on its way would time it out.
            Assert.True(RunUntil(() => Sent("setNotificationFetched").Select(c => (string)c["notification_id"]).Distinct().Count() == 3));
            int polled = Sent("getNotifications").Count(), ticks = Of<SimTickMessage>().Count();
            Assert.True(RunUntil(() => Of<SimTickMessage>().Count() > ticks, 70, 1f));
            Assert.True(RunUntil(() => Sent("getNotifications").Count() > polled));
            RunUntil(() => false, 10, 0.1f);

            Assert.Equal(3, Of<ShowPopupMessage>().Count());
            Assert.Null(_popups.ActivePopup);
        }

        /// <summary>
        /// The player's click on the open popup's button; its close animation then runs out.
        /// Returns the title of the popup shown next.
        /// </summary>
        private string ClickOk()
        {
            int closed = Of<PopupClosedMessage>().Count();
            ((Component)_popups.ActiveNotification()).GetComponentInChildren<Button>().onClick.Invoke();
            RunUntil(() => Of<PopupClosedMessage>().Count() > closed, 30, 0.1f);
            return _popups.ActivePopup != null ? _popups.ActivePopup.Data.Title : null;
        }

        private System.Collections.Generic.IEnumerable<JObject> Sent(string command)
        {
            return _host.Server.ExecutedCommands.Where(c => (string)c["command_name"] == command);
        }
    }
}
