/*
 * Counts finished dialogues from a configured list. Init subscribes to dialogue-finished messages,
 * and each matching non-debug dialogue adds one to Progress. CalcProgress starts at 0, so only
 * dialogues finishing after registration count.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class AnyDialogueFinishedCondition : VOCondition
	{
		private List<string> _attributes;
		
		[TypeConverter(typeof(Assets.WonderlandEditor.CSVConverter))]
		public List<string> dialogue_ids {
			// The getter creates a list on first read, and again after null is assigned, so the
			// loop in OnDialogueFinished never sees null; a duplicated id counts twice.
			get {
				if (this._attributes == null) {
					this._attributes = new List<string>();
				}
				return this._attributes;
			}
			set {
				this._attributes = value;
			}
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
			foreach (string id in this.dialogue_ids)
			{
				if((MongoId) id == (string) msg.Dialogue.Id && msg.Dialogue.type != Dialogues.DialogueType.Debug){
					Progress++;
				}
			}
		}
	}

	
}
