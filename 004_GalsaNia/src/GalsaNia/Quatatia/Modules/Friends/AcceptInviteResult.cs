/*
 * The outcome of accepting an invite, with the validation state as the reason.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
	public class AcceptInviteResult
    {
		public bool Success { get; set; }
		public ValidateInviteState Reason { get; set; }
    }
}
