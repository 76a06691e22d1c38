using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

/// <summary>
/// Published whenever PaymentManager.Balance is assigned, so listeners always get the whole new
/// balance, not a delta.
/// </summary>
public class BalanceChanged : MessageBase
{
	public IBalance NewBalance;

	public BalanceChanged( object sender, IBalance newBalance ) : base( sender )
	{
		NewBalance = newBalance;
	}

}

/// <summary>
/// Carries no data; only the sender tells which flow was canceled.
/// </summary>
public class PaymentCanceledMessage : MessageBase
{
	public PaymentCanceledMessage( object sender ) : base( sender )
	{
	}
}


namespace GalsaNia.Quatatia.Payment.Messages 
{

	/// <summary>
	/// Non-generic form for listeners that do not care about the concrete request type.
	/// </summary>
	public class PaymentSuccessMessage : PaymentSuccessMessage<IPaymentRequest> 
	{
		public PaymentSuccessMessage (object sender, IPaymentRequest request ) : base(sender, request)
		{
		}
	}

	/// <summary>
	/// Is invoked as soon as a payment has been completed successfully, contains the request
	/// </summary>
	public class PaymentSuccessMessage<TRequest> : MessageBase where TRequest : IPaymentRequest {

		public PaymentSuccessMessage(object sender, TRequest request) : base(sender) {
			Request = request;
		}

		/// <summary>
		/// Settable so a handler can see or swap the request that completed.
		/// </summary>
		public TRequest Request
		{
			get;
			set;
		}

	}

	/// <summary>
	/// Is invoked as soon as the payment related commands have been performed
	/// </summary>
	public class PaymentPerformedMessage<TResponse> : MessageBase where TResponse : PaymentResponse {

		/// <summary>
		/// Carries no response instance; the type argument alone tells listeners which kind of
		/// payment finished.
		/// </summary>
		public PaymentPerformedMessage(object sender) : base(sender)
		{
		}
	}

	/// <summary>
	/// Is invoked as soon as a payment has thrown an error/has not been completed successfully
	/// </summary>
	public class PaymentFailMessage<TRequest> : MessageBase where TRequest : IPaymentRequest {

		/// <summary>
		/// The failed request is named only through the type argument; no error detail is carried.
		/// </summary>
		public PaymentFailMessage(object sender) : base(sender)
		{
		}
	}

}
