/*
 * Runs one special offer from the HUD button through to its purchase. The test waits for
 * initialization and for the button to exist, then clicks it. With a single offer, the popup shows
 * only the single-offer list, holding one preview of offer_starter. Clicking that preview opens
 * the offer's full view, whose only reward grants 100. The test then waits for markOffersAsSeen,
 * buys and confirms. It ends once buySpecialOffer has been sent and the button has hidden.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalsaNia.Tests.Game.Payment
{
    /// <summary>The player's special offer, opened from the HUD's special offers button.</summary>
    [Collection("UnityHost")]
    public class SpecialOffersTests : GameRun
    {
        [Fact]
        public void The_offer_shown_previews_alone_opens_with_its_rewards_when_clicked_and_is_marked_seen_and_bought_after_a_confirmation()
        {
            SpecialOffersButton button = null;
            // The button is assigned inside the condition, so the wait also captures it; && makes
            // the scene search run only after initialization.
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any() && (button = Object.FindObjectOfType<SpecialOffersButton>()) != null));

            // Invoking onClick directly runs the button's handlers without pointer events.
            button.GetComponent<Button>().onClick.Invoke();

            var popup = Assert.IsType<SpecialOffersNotification>(Popups.Shown);
            // The preview list used for several offers stays hidden when there is just one.
            Assert.False(popup.OffersPreviewList.gameObject.activeSelf);
            var preview = popup.SingleOffersList.GetComponentsInChildren<SpecialOfferPreviewViewModel>().Single();
            Assert.Equal("offer_starter", (string)preview.Offer.Id);
            preview.OnClick();
            // Opening the offer hides the preview area.
            Assert.False(popup.OfferPreview.activeSelf);
            // The offer list can hold inactive entries, so the opened offer is picked as the
            // single active one.
            var offer = popup.OfferList.GetComponentsInChildren<SpecialOfferViewModel>().Single(o => o.gameObject.activeSelf);
            Assert.Same(preview.Offer, offer.Data);
            // Featured and ordinary rewards are joined; Single requires exactly one reward
            // overall, and the cast throws if it does not grant balance.
            Assert.Equal(100, offer.FeaturedRewardsList.GetComponentsInChildren<ActionViewModel>().Concat(offer.RewardsList.GetComponentsInChildren<ActionViewModel>())
                .Select(a => ((GrantBalanceAction)a.Action).Amount).Single());
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "markOffersAsSeen")));

            // Its buy button closes the popup and asks to confirm the payment, which goes to the server.
            WindowViews.Click(offer, "Buy");
            // The buy popup's title key is checked from the published message, before the popup
            // itself has appeared.
            Assert.Contains(Of<ShowPopupMessage>(), p => p.Data.Title == "popup_buy_special_offer_title");
            // The popup shows later, so the test waits for it before clicking its first button to
            // confirm.
            Assert.True(RunUntil(() => Popups.Shown is StandardNotification, 60, 0.1f));
            Popups.Click(0);
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "buySpecialOffer")));
            // After the purchase the HUD button hides.
            Assert.True(RunUntil(() => !button.gameObject.activeSelf));
        }
    }
}
