/*
 * Dialogue provider contract: a settable owner GameEntity, start and end notifications, its
 * provider type, MongoId and name, and settable lists of active templates and active dialogues.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public interface IDialogueProvider
	{
		GameEntity Owner { get; set; }
		void DialogueStarted();
		void DialogueEnded();

		DialogueProviderType DialogueProviderType { get; }
		MongoId DialogueProviderId { get; }
		string DialogueProviderName { get; }

		List<IDialogueTemplate> ActiveDialogueTemplates { get; set; }
		List<IDialogue> ActiveDialogues { get; set; }
	}
}
