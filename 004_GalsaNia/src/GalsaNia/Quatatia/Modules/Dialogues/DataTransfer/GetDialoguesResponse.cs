/*
 * Serializable holder for the dialogue template list that DialogueManager's getDialogues request
 * receives.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Dialogues.DataTransfer {
    [Serializable]
    public class GetDialoguesResponse {
        public GetDialoguesResponse() {
        }
        public List<VODialogueTemplate> Dialogues {get;set;}
    }
}
