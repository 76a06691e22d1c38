/*
 * Serialised ground record: allowed and current types, occupancy, and a ground id read from
 * "ground_id" that serves as the template id.
 */
using GalsaNia.Quatatia.ValueObjects;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Grounds
{
    public class VOGround : VOParkObject
    {
        [Newtonsoft.Json.JsonProperty("allowed_types")]
        public List<GroundType> AllowedTypes { get; set; }

        [Newtonsoft.Json.JsonProperty("current_type")]
        public GroundType CurrentType { get; set; }

        [Newtonsoft.Json.JsonProperty("ground_id")]
        new string GroundId { get; set; }

        /// <summary>
        /// Has no JsonProperty, so it binds by its own name.
        /// </summary>
        public bool Occupied { get; set; }

        public override string TemplateId
        {
            get { return GroundId; }
        }
    }
}
