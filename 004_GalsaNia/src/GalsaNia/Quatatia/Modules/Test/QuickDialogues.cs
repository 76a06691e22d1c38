/*
 * A test helper that drives dialogues without input. After the dialogue manager and message bus
 * are ready, Update advances the current dialogue every frame and stops it once it cannot advance.
 * It also clicks a context-menu option whose sprite matches the button's dialogue background. Both
 * behaviours can be switched off through public flags. Nothing runs until ServiceBasedTestClass
 * has set _initialized, so Update is idle while services are still loading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Sequencer.States;
using GalsaNia.Quatatia.Modules.Test.Helper;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Scripts.UI;

namespace GalsaNia.Quatatia.Modules.Test
{
    public class QuickDialogues : ServiceBasedTestClass
    {
        EnsuredService<IDialogueManager> dialogues = new EnsuredService<IDialogueManager> ();
        public EnsuredService<IMessageBus> bus = new EnsuredService<IMessageBus>();
        public bool AutoAdvance = true;
        public bool AutoClickContextMenuOptions = true;
        ContextMenuManager _contextMenuStored;

        /// <summary>
        /// A lazy lookup that is cached once found. While no ContextMenuManager exists, the scene
        /// is searched again on every access.
        /// </summary>
        ContextMenuManager _contextMenus
        {
            get{
                if (_contextMenuStored == null)
                {
                    _contextMenuStored = FindObjectOfType<ContextMenuManager>();
                }

                return _contextMenuStored;
            }
        }

        protected override string _loadingTag
        {
            get
            {
                return "QuickDialogues";
            }
        }

        protected override void LoadServices()
        {
            BeginLoading (dialogues, bus);
        }
        
        /// <summary>
        /// Empty override that hides the base Init and Start Test buttons.
        /// </summary>
        public override void DrawEditor()
        {
        }
        
        public void Update()
        {
            if (_initialized)
            {
                // ProgressDialogue is called only after the earlier checks pass, so it advances
                // the dialogue once per frame. When it returns false, the dialogue is stopped.
                if (AutoAdvance && dialogues.Service.DialoguePlayer != null && dialogues.Service.DialoguePlayer.CurrentDialogueText != null && dialogues.Service.DialoguePlayer.ProgressDialogue() == false)
                {
                    // The flag passed to StopDialogue is true only when the current dialogue text
                    // holds more than one text.
                    dialogues.Service.DialoguePlayer.StopDialogue (dialogues.Service.DialoguePlayer.CurrentDialogueText != null && dialogues.Service.DialoguePlayer.CurrentDialogueText.texts != null && dialogues.Service.DialoguePlayer.CurrentDialogueText.texts.Count() > 1);
                }

                if (AutoClickContextMenuOptions == true && _contextMenus != null)
                {
                    // search for a menu option
                    ContextMenuButton btn = _contextMenus.GetComponentInChildren<ContextMenuButton>();
                    if (btn != null)
                    {
                        // if we have a menu option, we need to check, if we have a background for a dialogue region
                        var img = btn.GetComponent<Image>();
                        // Only a button whose sprite name equals the dialogue background's name is
                        // clicked. Other menu options are left alone.
                        if (img.sprite != null && 
                            (img.sprite.name == btn.DialogeBackground.name))
                        {
                            // if thats the case, we are dealing with a region that switches a dialogue
                            var imgButton = btn.GetComponent<ButtonWithGraphic>();
                            // Invoking onClick directly simulates the click without any pointer
                            // event.
                            imgButton.onClick.Invoke();
                        }
                    }
                }
            }
        }
    }
}
