/*
 * Trigger action that removes a dialogue template and its VODialogue entry from a named provider's
 * active lists, then publishes a RefreshDialogueOptionsMessage for that provider. Unlike
 * MakeDialogueUnavailableAction, it leaves the template's initial_owner untouched and removes the
 * entry straight from ActiveDialogues without writing the list back. AddParams reports the
 * provider's type and id to the backend.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.WonderlandEditor;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class RemoveDialogueAction : VOAction, IDialogueAction
	{
		public RemoveDialogueAction()
		{
		}
		
		[TypeConverter(typeof(DialogueFieldConverter))]
		public string dialogue_id { get; set; }

		[TypeConverter(typeof(ExcelFieldConverter))]
		[ExcelField("villagers", "identifier")]
		public string provider_name { get; set; }

		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
            var dialogManager = ServiceLocator.Instance.GetService<IDialogueManager>();
            var dialogue = dialogManager.GetDialogueById(dialogue_id);
            var provider = dialogManager.GetDialogueProviderByName(provider_name);
            if (provider != null)
            {
                provider.ActiveDialogueTemplates.Remove(dialogue);

                // Entries are matched by Id, not by reference, since they are separate VODialogue
                // objects from the template.
                var dialog = provider.ActiveDialogues.FirstOrDefault(each => each.Id == dialogue.Id);
                if (dialog != null)
                {
                    provider.ActiveDialogues.Remove(dialog);
                }

                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new RefreshDialogueOptionsMessage(this, null, provider));
            }
		}
		
		protected override void AddParams (Dictionary<string, object> backendParams)
		{
			base.AddParams (backendParams);
			var dialogManager = ServiceLocator.Instance.GetService<IDialogueManager> ();
			var provider = dialogManager.GetDialogueProviderByName (provider_name);
			// There is no null check here, so provider_name has to resolve to an existing provider
			// when AddParams runs.
			backendParams.Add ("provider_type", provider.DialogueProviderType.ToString ());
			backendParams.Add ("provider_id", provider.DialogueProviderId);
		}
	}
}
