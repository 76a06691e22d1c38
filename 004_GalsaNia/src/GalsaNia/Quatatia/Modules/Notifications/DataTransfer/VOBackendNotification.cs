/*
 * Backend notification record: the id, the numeric Type used to pick a handler, and raw Params
 * that handlers read by key.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Notifications.DataTransfer
{
    public class VOBackendNotification
    {
        /// <summary>
        /// Read from the JSON field "_id".
        /// </summary>
        [JsonProperty("_id")]
        public MongoId Id
        {
            get;
            set;
        }

        public int Type
        {
            get;
            set;
        }

        public JToken Params
        {
            get;
            set;
        }
    }
}
