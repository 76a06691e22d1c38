/*
 * Makes a dialogue available for a provider: the request carries the provider and dialogue ids,
 * and ExecuteCommand applies the same change locally through a MakeDialogueAvailableAction.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class UnlockDialogueVariation : AbstractDebugCommandVariation
    {
        private string _providerId;
        private string _dialogueId;

        private EnsuredService<IDialogueManager> _dialogues = new EnsuredService<IDialogueManager>();

        public UnlockDialogueVariation( string providerId, string dialogueId )
        {
            _providerId = providerId;
            _dialogueId = dialogueId;

            _data.Add("provider_id", _providerId);
            _data.Add("dialogue_id", _dialogueId);
        }

        public override string SubCommand
        {
            get { return "unlockDialogue"; }
        }

        public override void ExecuteCommand()
        {
            // The provider id fills the action's provider_name, and Execute receives null rather
            // than a dictionary of global parameters.
            new MakeDialogueAvailableAction
            {   
                dialogue_id = _dialogueId,
                provider_name = _providerId
            }.Execute(null);
        }
    }
}
