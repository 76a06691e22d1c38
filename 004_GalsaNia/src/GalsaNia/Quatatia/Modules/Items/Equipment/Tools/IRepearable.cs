/*
 * Mutable per-item state: a float durability and a broken-effect flag.
 */
namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    public interface IRepearable
    {
        float Durability { get; set; }

        bool PlayedBrokenEffect { get; set; }
    }
}
