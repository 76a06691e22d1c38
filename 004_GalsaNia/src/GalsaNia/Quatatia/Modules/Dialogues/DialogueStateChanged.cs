/*
 * Callback type that receives a dialogue template and its owner GameEntity.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public delegate void DialogueStateChanged(IDialogueTemplate dialogue, GameEntity owner);
}
