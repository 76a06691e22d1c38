/*
 * Trigger condition whose progress is 1 outside dialogue and 0 during it. Init starts it at 1, a
 * DialoguePlayerStartedMessage sets it to 0, and a DialogueFinishedMessage sets it back to 1.
 * CalcProgress returns a constant 1, and Progress passes straight through to the base property.
 */
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class NotInDialogueCondition : VOCondition
	{
		public NotInDialogueCondition()
		{
		}

		#region implemented abstract members of VOCondition
		protected override int CalcProgress()
		{
			return 1;
		}

        public override int Progress
        {
            get { return base.Progress; }
            set { base.Progress = value; }
        }

        #endregion

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<DialogueFinishedMessage>(OnDialogueFinished));
            Subscribe(_bus.Subscribe<DialoguePlayerStartedMessage>(OnDialogueBegan));
            Progress = 1;
        }

        private void OnDialogueBegan(DialoguePlayerStartedMessage obj)
        {
            Progress = 0;
        }

        private void OnDialogueFinished(DialogueFinishedMessage obj)
        {
            Progress = 1;
        }
    }
}
