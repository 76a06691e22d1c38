/*
 * Holds the client's language, version and platform, serialized by Json.NET under the keys
 * language, client_version and platform.
 */
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.User.DataTransfer
{
	public class ClientLoginData
	{
		public ClientLoginData ()
		{
		}
		
		[JsonProperty("language")]
		public string Language { get; set; }
		
		[JsonProperty("client_version")]
		public string ClientVersion { get; set; }
		
		[JsonProperty("platform")]
		public string Platform { get; set; }
	}
}
