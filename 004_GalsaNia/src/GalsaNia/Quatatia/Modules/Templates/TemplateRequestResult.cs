/*
 * Raw JSON tokens from one template call, read by index in request order.
 */
using GalsaNia.Core.WebServices;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Templates
{
	public class TemplateRequestResult : List<JToken>
    {
    }
}
