/*
 * Drop target: MayDrop returns a bool for an untyped dragged object, and HandleDrop receives that
 * object.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface IEntityDropHandler
    {
        void HandleDrop(object draggedObject);
        bool MayDrop(object draggedObject);
    }
}
