/*
 * Result contract that converts to a JsonObject or a JsonArray.
 */
namespace JsonWorkaround
{
	public interface IJsonResult
	{
	    JsonObject ToObject();
	    JsonArray ToArray();
	}
}
