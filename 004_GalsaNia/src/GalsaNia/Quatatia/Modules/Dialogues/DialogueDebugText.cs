/*
 * Builds a running text trace of one DialoguePlayer for debugging. The constructor subscribes to
 * six of the player's events. Each handler appends a bracketed token to a single string, and
 * GetDebugText returns that string whole. Nothing ever clears it, so the trace grows for the life
 * of the object.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Dialogues {
    public class DialogueDebugText {
        private DialoguePlayer _player;
        private string _debugString = "-------------------------------\nBeginning New Player:\n";
        public DialogueDebugText(DialoguePlayer player) {
            _player = player;
            _player.OnNewTextStarted += OnNewTextStarted;
            _player.OnTextFinished += OnTextFinished;
            _player.OnSpeakerChanged += OnSpeakerChanged;
            _player.OnDialogueCanceled += OnDialogueCanceled;
            _player.OnDialogueFinished += OnDialogueFinished;
            _player.OnDialogueStopped += OnDialogueStopped;
        }

        public DialoguePlayer Player {
            get { return _player; }
        }

        /// <summary>
        /// The Canceled and Finished tokens end without an arrow or a newline, so whatever is
        /// appended next continues on the same line.
        /// </summary>
        private void OnDialogueCanceled(IDialogueTemplate dialogue, GameEntity owner) {
            _debugString += "[Canceled]";
        }

        private void OnDialogueStopped(IDialogueTemplate dialogue, GameEntity owner) {
            _debugString += "[Stopped]->\n";
        }

        private void OnDialogueFinished(IDialogueTemplate dialogue, GameEntity owner) {
            _debugString += "[Finished]";
        }

        /// <summary>
        /// Names the speaker from the first source that applies: the owner's VillagerDataProvider
        /// name, then its GameObjectDefinition type, then the module's own provider name. A null
        /// speaker, or one that is not a DialogueSpeakerModule, yields "[No Speaker]-&gt;\n".
        /// </summary>
        private void OnSpeakerChanged(IDialogueSpeaker s) {
            string textToAdd = "[No Speaker]";
			GalsaNia.Quatatia.Modules.Dialogues.EntityModules.DialogueSpeakerModule dialogueSpeakerModule = s as GalsaNia.Quatatia.Modules.Dialogues.EntityModules.DialogueSpeakerModule;
            if (dialogueSpeakerModule != null) {
                textToAdd = "[new speaker: ";
                if (dialogueSpeakerModule.Owner != null) {          
                    if (dialogueSpeakerModule.Owner.HasModule<VillagerDataProvider>()) {
                        textToAdd += dialogueSpeakerModule.Owner.GetModule<VillagerDataProvider>().DialogueProviderName;
                    } else if (dialogueSpeakerModule.Owner.HasModule<GameObjectDefinition>()) {
                        textToAdd += dialogueSpeakerModule.Owner.GetModule<GameObjectDefinition>().type;
                    } else if (dialogueSpeakerModule is IDialogueProvider) {
                        textToAdd += (dialogueSpeakerModule as IDialogueProvider).DialogueProviderName;
                    } else {
                        textToAdd += " Is undefined";
                    }
                } else {
                    textToAdd += " Has no Owner";
                }
                textToAdd += "]";
            }
            textToAdd += "->\n";
            _debugString += textToAdd;
        }

        /// <summary>
        /// The id falls back to "No Template" when the text has no template and to "No Id" when the
        /// template has no Id, giving lines such as "[starting: No Id|...]-&gt;\n".
        /// </summary>
        private void OnNewTextStarted(IDialogueText text) {
            string id = "No Id";
            if (text.DialogueTemplate != null) {
                if (text.DialogueTemplate.Id != null) {
                    id = text.DialogueTemplate.Id.Value;
                } 
            } else {
                id = "No Template";
            }
            _debugString += "[starting: " + id + "|" + text.text +"]->\n";
        }

        private void OnTextFinished(IDialogueText text) {
            _debugString += "[finished: " + text.text +"]->\n";
        }

        /// <summary>
        /// Returns the whole accumulated trace, beginning with the header set at construction.
        /// </summary>
        public string GetDebugText() {
            return _debugString;
        }
    }
}
