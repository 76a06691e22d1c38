/*
 * Carries the username and password values of a register response.
 */
namespace GalsaNia.Quatatia.User.DataTransfer
{
	public class RegisterActionResponse
	{
		public RegisterActionResponse ()
		{
		}
		
		public string Username { get; set; }
		
		public string Password { get; set; }
	}
}
