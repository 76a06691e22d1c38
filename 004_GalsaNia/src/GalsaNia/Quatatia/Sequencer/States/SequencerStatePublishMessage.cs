/*
 * When processed, publishes the stored message on the IMessageBus taken from the service locator,
 * then finishes at once. The message type must be a class that implements IMessage.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Sequencer.States
{
	public class SequencerStatePublishMessage<TMessage> : AbstractSequencerState where TMessage : class, IMessage
	{
		private TMessage _message;

		public SequencerStatePublishMessage(TMessage message) : base(new object[0])
		{
			this._message = message;
		}

		public override void DeInit()
		{
		}

		public override void Init()
		{
		}

		public override void Process()
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish<TMessage>(this._message);
			this.Done();
		}
	}
}
