/*
 * Service contract that collects template requesters before the service initialises.
 */
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Templates;

namespace GalsaNia.Quatatia.Modules.Templates
{
    public interface ITemplateManager : IInitializableService
    {
        void RegisterTemplateProvider(ITemplateRequester provider);
    }
}
