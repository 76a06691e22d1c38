/*
 * Dialogue text node: settable speaker, topic, text, animation and flags, a read-only icon and
 * child texts, its template, and a settable parent, so the nodes link into a tree.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public interface IDialogueText
	{
		string speaker { get; set; }
        bool browsable { get; set; }
		string topic { get; set; }
		string text { get; set; }
		string animation { get; set; }
		string animation_state { get; set; }

		string icon { get; }

		IEnumerable<IDialogueText> texts { get; }

		IDialogueTemplate DialogueTemplate { get; set; }

		IDialogueText parent { get; set; }
		
		bool needed_for_farewell { get; set; }
		bool play_speaker_hi { get; set; }

		bool read { get; set; }
	}
}
