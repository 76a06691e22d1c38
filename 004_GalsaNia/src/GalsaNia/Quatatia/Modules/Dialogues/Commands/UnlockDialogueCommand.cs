/*
 * Command named unlockDialogue that carries a dialogue and its provider as transfer data. Its only
 * local state change is in ActionFailed, which removes the template from the provider's
 * ActiveDialogueTemplates when the batch fails.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Dialogues.Commands {
    public class UnlockDialogueCommand : AbstractCommand {
        private IDialogueProvider _dialogueProvider;
        private IDialogueTemplate _dialogue;

        public UnlockDialogueCommand(IDialogueTemplate dialogue, IDialogueProvider dialogueProvider) {
            _dialogueProvider = dialogueProvider;
            _dialogue = dialogue;
        }

        public override string CommandName {
            get {
                return "unlockDialogue";
            }
        }

        protected override void ExecuteCommand() {
            
        }

        /// <summary>
        /// The keys match the other two dialogue commands, so all three identify a dialogue and its
        /// provider the same way.
        /// </summary>
        protected override void AddTransferData(Dictionary<string, object> data) {
            data.Add("dialogue_id", _dialogue.Id);
            data.Add("provider_id", _dialogueProvider.DialogueProviderId);
            data.Add("provider_type", _dialogueProvider.DialogueProviderType.ToString());
        }

        public override void ActionDone(ExecutionBatchResult result) {
            base.ActionDone(result);
        }

        public override void ActionFailed(ExecutionBatchResult result) {
            base.ActionFailed(result);
            _dialogueProvider.ActiveDialogueTemplates.Remove(_dialogue);
        }
    }
}
