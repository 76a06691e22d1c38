/*
 * Hands out an ITemplateRequest through GetRequest.
 */
namespace GalsaNia.Quatatia.Modules.Templates
{
    public interface ITemplateRequester
    {
        ITemplateRequest GetRequest();
    }
}
