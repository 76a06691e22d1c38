/*
 * Bus message with no payload that makes player collision triggers re-send their enter callbacks.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Collision
{
	public class RevalidateEntityCollisionMessage : MessageBase
	{
		public RevalidateEntityCollisionMessage(object sender) : base (sender)
		{
		}
	}
}
