/*
 * The payload for the offers popup: fixed default flags, normal priority and overlay window mode.
 * It also carries the offer collection that the manager fills in Show and the popup filters in
 * ProcessData.
 */
using System.Collections.Generic;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Payment.SpecialOffers
{
    public class SpecialOffersNotificationData : INotificationData
    {
        public PopupFlag PopupFlags
        {
            get { return PopupFlag.Default; }
        }

        public PopupPriority Priority
        {
            get { return PopupPriority.PRIORITY_NORMAL; }
        }

        public WindowMode WindowMode
        {
            get { return global::WindowMode.ShowOverlay; }
        }

        public string Title { get; set; }

        public string Content { get; set; }

        public IEnumerable<VOSpecialOffer> Offers { get; set; }
        
        public IEnumerable<VOSpecialOfferTemplate> Templates { get; set; }
    }
}
