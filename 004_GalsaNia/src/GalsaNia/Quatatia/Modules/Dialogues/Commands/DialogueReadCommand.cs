/*
 * Command that flags a dialogue as read in two places on the provider: the matching
 * ActiveDialogues entry, compared by Id.Value, and the root text of the matching
 * ActiveDialogueTemplates entry. If the batch fails, ActionFailed clears the flag again on the
 * ActiveDialogues entry.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.WebServices.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Dialogues.Commands {
    public class DialogueReadCommand : AbstractCommand {

        private IDialogueProvider _dialogueProvider;
        private IDialogueTemplate _dialogue;

        public DialogueReadCommand(IDialogueTemplate dialogue, IDialogueProvider dialogueProvider) {
            _dialogueProvider = dialogueProvider;
            _dialogue = dialogue;
        }

        public override string CommandName {
            get {
                return "dialogueRead";
            }
        }

        protected override void ExecuteCommand() {
            // Both lookups use FirstOrDefault and dereference the result, so the dialogue must be
            // present in each list when the command runs.
            _dialogueProvider.ActiveDialogues.FirstOrDefault(each => each.Id.Value == _dialogue.Id.Value).read = true;
            _dialogueProvider.ActiveDialogueTemplates.FirstOrDefault(each => each.Id == _dialogue.Id).text.read = true;
        }

        /// <summary>
        /// Uses the same three keys as DialogueFinishedCommand and UnlockDialogueCommand.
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
            _dialogueProvider.ActiveDialogues.FirstOrDefault(each => each.Id == _dialogue.Id).read = false;
        }
    }
}
