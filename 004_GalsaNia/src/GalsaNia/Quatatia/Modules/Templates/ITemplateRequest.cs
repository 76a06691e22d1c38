/*
 * Template request with the JSON keys service and method. It takes a JToken result or tries its
 * cache, and reports whether the cache was used.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Templates
{
    public interface ITemplateRequest
    {
        [JsonProperty("service")]
        string Service { get; }

        [JsonProperty("method")]
        string Method { get; }

        void ProcessResult(JToken result);
        void TryLoadFromCache();

        bool LoadedFromCache { get; }
    }
}
