/*
 * Trigger action that looks up a dialogue by id and a provider by name through the dialogue
 * manager and records the provider as the template's initial owner. It adds the template, plus an
 * unread VODialogue entry with the same Id, to the provider's active lists without duplicating
 * either. It then publishes a RefreshDialogueOptionsMessage with no texts for that provider.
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
	public class MakeDialogueAvailableAction : VOAction, IDialogueAction
	{
		public MakeDialogueAvailableAction()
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

            VODialogueTemplate voDialogueTemplate = dialogue as VODialogueTemplate;
            // The cast result is used directly, so dialogue_id has to resolve to a
            // VODialogueTemplate; initial_owner is set even when no provider is found.
            voDialogueTemplate.initial_owner = provider_name;

            if (provider != null)
            {
                if (!provider.ActiveDialogueTemplates.Contains(dialogue))
                {
                    provider.ActiveDialogueTemplates.Add(dialogue);
                }

                VODialogue activeDialogue = new VODialogue { Id = dialogue.Id, read = false };
                var activeDialogues = provider.ActiveDialogues;
                // Duplicates are detected by Id, so running the action again keeps the existing
                // entry and its read flag.
                if (activeDialogues.FirstOrDefault(each => each.Id == dialogue.Id) == null)
                {
                    activeDialogues.Add(activeDialogue);
                }
                // The list is written back through the ActiveDialogues setter so the change is
                // stored on the provider.
                provider.ActiveDialogues = activeDialogues;

                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new RefreshDialogueOptionsMessage(this, null, provider));
            }
		}
	}
}
