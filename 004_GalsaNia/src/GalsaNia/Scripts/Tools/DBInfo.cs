/*
 * Snake-case record that DatabaseComponent.GetDBInfo fills with an object's identifier, type, cell
 * coordinates, y rotation, x scale, extension ids and items.
 */
namespace GalsaNia.Scripts.Tools {
    public class DBInfo : IDBInfo {
        public string identifier { get; set; }
        public string type { get; set; }
        public int cell_x { get; set; }
        public int cell_y { get; set; }
        public int cell_z { get; set; }
        public float rotation { get; set; }
        public float scale { get; set; }
        public string[] extension_ids { get; set; }
        public ContainedItem[] items { get; set; }
    }
}
