using GalsaNia.Quatatia.Modules.Notifications;

namespace Alvario.Stonies.Tracking.CrossPromotion
{
    /// <summary>
    /// Cross-promotion popup payload: the banner's asset path, the link the OK button opens and
    /// the HTML colour that fills the space around the banner.
    /// </summary>
    public class CrossPromotionNotificationData : BackendNotificationData
    {
        public string ImageUrl
        {
            get;
            set;
        }

        public string Link
        {
            get;
            set;
        }

        public string ColorValue
        {
            get;
            set;
        }
    }
}
