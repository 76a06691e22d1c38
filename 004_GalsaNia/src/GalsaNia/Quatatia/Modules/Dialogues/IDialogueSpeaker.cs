/*
 * Speaker contract: a colour, a name and a world position.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public interface IDialogueSpeaker
	{
		Color SpeakerColor { get; }
		string SpeakerName { get; }
		Vector3 GetWorldPos();
	}
}
