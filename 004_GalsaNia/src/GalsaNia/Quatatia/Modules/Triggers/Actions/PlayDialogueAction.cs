/*
 * Trigger action that starts a dialogue asynchronously. Execute launches a coroutine through the
 * coroutine service that waits delay_seconds, then yields one frame at a time while the manager
 * reports dialogues blocked. It resolves the template's speaker as a provider. With use_provider,
 * that provider's agent turns toward the player, enters the "dialog" visual state and starts the
 * dialogue with the provider. Otherwise the dialogue starts with the provider's owner alone, or
 * with the player when no provider matches. The context menu is hidden afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.WonderlandEditor;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
	[System.Serializable]
	public class PlayDialogueAction : VOAction, IDialogueAction
	{
		public PlayDialogueAction()
		{
			
		}
		

		[TypeConverter(typeof(DialogueFieldConverter))]
		public string dialogue_id { get; set; }

		public bool use_provider { get; set; }

		public float delay_seconds { get; set; }
		public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
		{
			var coroutineService = ServiceLocator.Instance.GetService<ICoroutineStarter>();
			coroutineService.StartCoroutine(DelayEvent());
		}
		
		private IEnumerator DelayEvent()
		{
			yield return new WaitForSeconds(delay_seconds);
			var manager = ServiceLocator.Instance.GetService<IDialogueManager>();
			// Waiting frame by frame instead of giving up means the dialogue still plays once the
			// block lifts.
			while(manager.DialoguesBlocked)
				yield return null;
			var template = manager.GetDialogueById(dialogue_id);
			var provider = manager.GetDialogueProviderByName(template.text.speaker);
			if(provider != null)
			{
				if(use_provider)
				{
					provider.Owner.GetModule<AgentModule>().RotateAgentToEntity(PlayerModule.Instance.Owner);
					provider.Owner.GetModule<AnimationModule>().SetVisualState("dialog", null, true);
					manager.StartDialogue(provider.Owner, provider, (IDialogueText)template.text, true);
				}
				else
				{	
					manager.StartDialogue(provider.Owner, (IDialogueText)template.text);
				}
			}
			else
			{
				manager.StartDialogue(PlayerModule.Instance.Owner, (IDialogueText)template.text);
			}
			ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new SetContextMenuVisibilityMessage(this, false));
		}
	}
}
