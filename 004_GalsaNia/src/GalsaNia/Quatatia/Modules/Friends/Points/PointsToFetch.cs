/*
 * JSON-mapped record. The invite_id name is mapped explicitly, while Received and Collected bind
 * through Newtonsoft's default name matching.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends.Points
{
    public class PointsToFetch
    {
        [JsonProperty("invite_id")]
        public MongoId InviteId { get; set; }

        public int Received { get; set; }

        public int Collected { get; set; }
    }
}
