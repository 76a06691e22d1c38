/*
 * Socket value object whose id, item and lock flag are serialized; the owning equipment is kept
 * out of JSON, and the interface Item casts to VOUserProduct.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment {
    public class VOEquipmentSocket : IEquipmentSocket {

        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        public VOUserProduct Item { get; set; }
        public bool Locked { get; set; }

        [JsonIgnore]
        public IEquipment Equipment { get; set; }

        [JsonIgnore]
        IUserProduct IEquipmentSocket.Item {
            get {
                return Item;
            }

            set {
                Item = (VOUserProduct)value;
            }
        }
    }
}
