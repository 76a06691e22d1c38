/*
 * Exposes read-only task_template_id and provider_id strings.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public interface ITaskAction
    {
        string task_template_id { get; }
        string provider_id { get; }
    }
}
