/*
 * Makes a dialogue unavailable for a provider: the request carries the provider and dialogue ids,
 * and ExecuteCommand applies the same change locally by running a MakeDialogueUnavailableAction.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class RemoveDialogueVariation : AbstractDebugCommandVariation
    {
        private string _providerId;
        private string _dialogueId;

        private EnsuredService<IDialogueManager> _dialogues = new EnsuredService<IDialogueManager>();

        public RemoveDialogueVariation( string providerId, string dialogueId )
        {
            _providerId = providerId;
            _dialogueId = dialogueId;

            _data.Add("provider_id", _providerId);
            _data.Add("dialogue_id", _dialogueId);
        }

        public override string SubCommand
        {
            get { return "rewmoveDialogue"; }
        }

        public override void ExecuteCommand()
        {
            // The provider id goes into the action's provider_name field, and Execute gets null
            // instead of a global-parameter dictionary, so the action receives no global
            // parameters.
            new MakeDialogueUnavailableAction
            {
                dialogue_id = _dialogueId,
                provider_name = _providerId
            }.Execute(null);
        }
    }
}
