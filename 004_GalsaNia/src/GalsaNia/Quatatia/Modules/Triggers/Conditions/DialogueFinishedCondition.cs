/*
 * Counts how many times one configured non-debug dialogue finishes after registration.
 * CalcProgress starts at 0, and each matching dialogue-finished message adds one to Progress.
 */
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class DialogueFinishedCondition : VOCondition
	{
		
		[TypeConverter(typeof(WonderlandEditor.DialogueFieldConverter))]
		public string dialogue_id {
			get;
			set;
		}
		
		protected override int CalcProgress()
		{
			return 0;
		}

		protected override void Init()
		{
			Subscribe(_bus.Subscribe<DialogueFinishedMessage>(OnDialogueFinished));
		}

		private void OnDialogueFinished(DialogueFinishedMessage msg)
		{
			if((MongoId) dialogue_id == (string) msg.Dialogue.Id && msg.Dialogue.type != Dialogues.DialogueType.Debug){
				Progress++;
			}
		}
	}
}
