/*
 * Plain holder for a change-email reply: a success flag and the email address.
 */
namespace GalsaNia.Quatatia.Modules.Settings.DataTransfer
{
	public class ChangeEmailResponse
	{
		public bool Result
		{
			set;
			get;
		}
		public string Email
		{
			get;
			set;
		}
	}
}
