using GalsaNia.Core.Messages;

/// <summary>
/// Message to start interacting inplace. (Move to position and play interaction animation)
/// </summary>
public class InteractInplaceMessage : MessageBase
{
	/// <summary>
	/// Carries nothing but the sender.
	/// </summary>
	public InteractInplaceMessage(object sender, bool useTool = false) : base(sender)
	{
	}
}
