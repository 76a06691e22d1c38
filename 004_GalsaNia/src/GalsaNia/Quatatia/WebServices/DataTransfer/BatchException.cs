/*
 * Error part of a batch reply. ExecuteBatchResponse treats Code 1 as maintenance, and ToString
 * returns Message.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class BatchException
	{
		public BatchException()
		{

		}

		public string Message { get; set; }

		public int Code { get; set; }

		public override string ToString()
		{
			return Message;
		}
	}
}
