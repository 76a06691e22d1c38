/*
 * Holds the data for the payment-success popup: the VOUserPayment to display, a localized title
 * and content, normal priority, overlay window mode and settable popup flags.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Services;


namespace GalsaNia.Quatatia.Payment.Notifications
{
	public class PaymentSuccessfulNotificationData : INotificationData
	{
		public PaymentSuccessfulNotificationData()
		{
		}

		public VOUserPayment PaymentData{ get; set; }

		/// <summary>
		/// Looked up through Loca on every read rather than stored, so the text always follows the
		/// current localization.
		/// </summary>
		public string Title {
			get
			{
				return Loca.Get( "popup_payment_successful_title" );
			}
		}

		public string Content {
			get
			{
				return Loca.Get( "popup_payment_successful_content" );
			}
		}

		public PopupPriority Priority 
		{
			get 
			{ 
				return PopupPriority.PRIORITY_NORMAL; 
			}
		}

		public PopupFlag PopupFlags
		{
			get;
			set;
		}
		
		public WindowMode WindowMode
		{
			get
			{
				return global::WindowMode.ShowOverlay;
			}
		}
	}
}
