/*
 * Result of a username change built by ChangeUserNameCommand; the constants name two State values,
 * a taken name and an unchanged one.
 */
namespace GalsaNia.Quatatia.User.DataTransfer
{
	public class ChangeUserNameResponse
	{
		public const string CHANGE_NAME_STATE_USER_EXISTS = "user_exists";
		public const string CHANGE_NAME_STATE_SAME_NAME = "same_name";
		
		public ChangeUserNameResponse ()
		{
			
		}
		
		public string Username { get; set; }
		
		public bool Success { get; set; }
		
		public string State { get; set;}
	}
}
