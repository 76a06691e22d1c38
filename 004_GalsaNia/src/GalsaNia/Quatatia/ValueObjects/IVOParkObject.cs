/*
 * A placed object's id, template id, grid cell and flip state; of these, only cell_z can be set.
 */
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.ValueObjects
{
    public interface IVOParkObject
    {
        MongoId Id { get; }
        string TemplateId { get; }
        int cell_x { get; }
        int cell_y { get; }
        int cell_z { get; set; }
        bool flipped { get; }
    }
}
