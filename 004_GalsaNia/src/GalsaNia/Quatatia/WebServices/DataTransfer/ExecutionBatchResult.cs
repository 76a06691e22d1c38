/*
 * One result per sent batch entry. BatchManager reads success to choose between ActionDone and
 * ActionFailed, and the rest is handed on as is.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	public class ExecutionBatchResult
	{

        public ExecutionBatchResult()
		{
			
		}
		
        public string action
        {
            get;
            set;
        }

        public bool success
        {
            get;
            set;
        }
        
        public string created_object_id
        {
            get;
            set;
        }
        
        public JToken data
        {
            get;
            set;
        }
		
	}

}
