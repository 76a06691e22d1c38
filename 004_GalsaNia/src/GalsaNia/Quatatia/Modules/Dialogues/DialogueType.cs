/*
 * Dialogue kinds with the explicit values 0 to 7, serialized to JSON by name, so renaming a member
 * breaks reading JSON that uses the old name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum DialogueType
	{
		Talk = 0,
		Greeting = 1,
		Quest = 2,
		Farewell = 3,
		Ender = 4,
		Debug = 5,
		GreetingQuestAvailable = 6,
		GreetingQuestFinish = 7
	}

}
