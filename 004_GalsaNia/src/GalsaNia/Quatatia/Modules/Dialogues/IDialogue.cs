/*
 * Dialogue contract: a read-only MongoId and a settable read flag.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Dialogues
{
	public interface IDialogue
	{
		MongoId Id { get; }
		bool read { get; set; }
	}
}
