/*
 * The outcome of validating an invite, for either a username or an email address.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public class ValidateInviteResult
    {
        public bool Success;
        public bool IsEmail;
        public string Username;
        public ValidateInviteState State;
		public string Email;
    }
}
