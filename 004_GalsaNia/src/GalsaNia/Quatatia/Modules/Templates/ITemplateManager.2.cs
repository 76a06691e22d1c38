/*
 * Accepts an ITemplateRequester through RegisterTemplateProvider.
 */
namespace GalsaNia.Quatatia.Modules.Templates
{
    public interface ITemplateManager
    {
        void RegisterTemplateProvider(ITemplateRequester requester);
    }
}
