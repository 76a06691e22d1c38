/*
 * Trigger action that looks up a dialogue template by id and a provider by name. It adds the
 * template to the provider's active templates and an unread VODialogue record to its active
 * dialogues, then publishes RefreshDialogueOptionsMessage for that provider. AddParams reports the
 * provider's type and id to the backend parameters.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.WonderlandEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions{
  [Serializable]
  public class UnlockDialogueAction : VOAction, IDialogueAction
  {
    [TypeConverter(typeof(DialogueFieldConverter))]
    public string dialogue_id {get;set;}

    [ExcelField("villagers", "identifier")]
    [TypeConverter(typeof(ExcelFieldConverter))]
    public string provider_name {get;set;}

    public override void Execute (Dictionary<GlobalActionParam, object> globalActionParams)
    {
      IDialogueManager dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
      IDialogueTemplate dialogue_template = dialogueManager.GetDialogueById(dialogue_id);
      IDialogueProvider dialog_provider = dialogueManager.GetDialogueProviderByName(provider_name);

      // An unknown provider name does nothing and publishes no message.
      if (dialog_provider != null)
      {
        dialog_provider.ActiveDialogueTemplates.Add(dialogue_template);
        VODialogue new_dialog = new VODialogue{Id = dialogue_template.Id, read = false};

        //Add the vodialog to dialog provider.
        List<IDialogue> active_dialogues = dialog_provider.ActiveDialogues;
        active_dialogues.Add(new_dialog);
        // The list is read, extended and written back through the provider's setter.
        dialog_provider.ActiveDialogues = active_dialogues;

        ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new RefreshDialogueOptionsMessage(this, null, dialog_provider));
      }
    }

    protected override void AddParams(Dictionary<string, object> backendParams)
    {
      base.AddParams(backendParams);
      IDialogueManager dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
      IDialogueProvider dialog_provider = dialogueManager.GetDialogueProviderByName(provider_name);
      // Dictionary.Add throws if base.AddParams already added either key.
      backendParams.Add("provider_type", dialog_provider.DialogueProviderType.ToString());
      backendParams.Add("provider_id", dialog_provider.DialogueProviderId);
    }
  }
}
