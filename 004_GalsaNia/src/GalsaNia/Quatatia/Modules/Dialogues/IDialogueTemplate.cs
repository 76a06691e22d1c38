/*
 * Dialogue template contract: settable id, type, repeat flag, topic, text and auto progress, with
 * read-only icon and NonEssential members.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public interface IDialogueTemplate
	{
		MongoId Id { get; set; }
		DialogueType type { get; set; }
		bool repeating { get; set; }
		string topic { get; set; }
		VODialogueText text { get; set; }
		bool auto_progress { get; set; }

		string icon { get; }

		bool NonEssential { get; }
	}
}
