/*
 * Task states; Active is 0, so an unset TaskState reads as Active.
 */
namespace GalsaNia.Quatatia.Modules.Tasks
{
    public enum TaskState
    {
        Active,
        Started,
        Failed,
        Redeemed
    }
}
