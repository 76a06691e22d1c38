/*
 * Command that marks a dialogue as finished for its provider. ExecuteCommand removes the template
 * from the provider's active list and publishes a RefreshDialogueOptionsMessage. ActionFailed puts
 * the template back, so a failed batch restores the earlier list.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Dialogues.Commands {
    public class DialogueFinishedCommand : AbstractCommand {
        private IDialogueProvider _dialogueProvider;
        private IDialogueTemplate _dialogue;

        public DialogueFinishedCommand(IDialogueTemplate dialogue, IDialogueProvider dialogueProvider) {
            _dialogueProvider = dialogueProvider;
            _dialogue = dialogue;
        }

        public override string CommandName {
            get {
                return "dialogueFinished";
            }
        }

        protected override void ExecuteCommand() {
            _dialogueProvider.ActiveDialogueTemplates.Remove(_dialogue);
            _messageBus.Publish(new RefreshDialogueOptionsMessage(this, null, _dialogueProvider));
        }

        /// <summary>
        /// Dictionary.Add throws if a key is already present, so these three keys must not already
        /// be in the dictionary when this runs.
        /// </summary>
        protected override void AddTransferData(Dictionary<string, object> data) {
            data.Add("dialogue_id", _dialogue.Id);
            data.Add("provider_id", _dialogueProvider.DialogueProviderId);
            data.Add("provider_type", _dialogueProvider.DialogueProviderType.ToString());
        }

        /// <summary>
        /// Calls ExecutionValidated only while the template is still in the active list; otherwise
        /// it returns without validating.
        /// </summary>
        protected override void ValidateExecution() {
            if (_dialogueProvider.ActiveDialogueTemplates.Contains(_dialogue)) {
                ExecutionValidated();
            }
        }

        public override void ActionDone(ExecutionBatchResult result) {
            base.ActionDone(result);
        }

        public override void ActionFailed(ExecutionBatchResult result) {
            base.ActionFailed(result);
            _dialogueProvider.ActiveDialogueTemplates.Add(_dialogue);
        }
    }
}
