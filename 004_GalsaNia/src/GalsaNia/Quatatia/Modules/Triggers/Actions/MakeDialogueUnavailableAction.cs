/*
 * Trigger action that undoes MakeDialogueAvailableAction for one provider. It clears the
 * template's initial owner if it names this provider and removes the template and its VODialogue
 * entry, matched by Id, from the provider's active lists. It then publishes a
 * RefreshDialogueOptionsMessage for the provider. AddParams adds the provider's type and id to the
 * backend parameters when the provider can be found.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class MakeDialogueUnavailableAction : VOAction, IDialogueAction
	{
		public MakeDialogueUnavailableAction()
		{
		}

        [TypeConverter(typeof(DialogueFieldConverter))]
        public string dialogue_id { get; set; }

        [ExcelField("villagers", "identifier")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        public string provider_name { get; set; }

        public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
            var dialogManager = ServiceLocator.Instance.GetService<IDialogueManager>();
            var dialogue = dialogManager.GetDialogueById(dialogue_id);
            VODialogueTemplate voDialogueTemplate = dialogue as VODialogueTemplate;
            // initial_owner is only cleared when it names this provider, so ownership by another
            // provider is left in place.
            if (voDialogueTemplate.initial_owner == provider_name)
            {
                voDialogueTemplate.initial_owner = null;
            }
            var provider = dialogManager.GetDialogueProviderByName(provider_name);

            if (provider != null)
            {
                provider.ActiveDialogueTemplates.Remove(dialogue);

                // The entry is matched by Id rather than by reference, because the available
                // action creates a new VODialogue object.
                var dialog = provider.ActiveDialogues.FirstOrDefault(each => each.Id == dialogue.Id);
                if (dialog != null)
                {
                    var activeDialogues = provider.ActiveDialogues; //work-a-round -> struct wont be saved; List will
                    activeDialogues.Remove(dialog);
                    
                    provider.ActiveDialogues = activeDialogues;
                }

                ServiceLocator.Instance.GetService<IMessageBus>().Publish(new RefreshDialogueOptionsMessage(this, null, provider));
            }
		}

		protected override void AddParams (Dictionary<string, object> backendParams)
		{
			base.AddParams (backendParams);
			var dialogManager = ServiceLocator.Instance.GetService<IDialogueManager> ();
			var provider = dialogManager.GetDialogueProviderByName (provider_name);
			// An unknown provider leaves backendParams with only the entries added by the base
			// class.
			if (provider == null)
			{
				return;
			}
			// Keys are added with Dictionary.Add, which throws if the base class already put the
			// same key in.
			backendParams.Add ("provider_type", provider.DialogueProviderType.ToString ());
			backendParams.Add ("provider_id", provider.DialogueProviderId);
		}
	}
}
