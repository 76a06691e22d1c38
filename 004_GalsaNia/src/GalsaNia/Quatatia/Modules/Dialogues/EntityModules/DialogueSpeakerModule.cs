/*
 * Gives an entity a named, colored dialogue voice: it registers with the dialogue manager on
 * construction, deregisters on Dispose, and reports where the speech bubble is placed.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Dialogues;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Dialogues.EntityModules
{
    public class DialogueSpeakerModule : System.IDisposable, IGameEntityModule, IDialogueSpeaker
    {
        private IDialogueManager _dialogueManager;        

        public DialogueSpeakerModule(Color color, string name, IDialogueManager dialogueManager)
        {
            SpeakerColor = color;
            SpeakerName = name;     
            _dialogueManager = dialogueManager;       
            _dialogueManager.RegisterDialogueSpeaker(this);
        }

        public GameEntity Owner { get; set; }

        public Color SpeakerColor                   
        {
            get;
            private set;
        }

        public string SpeakerName            
        {
            get;
            private set;
        }

        public void Dispose()
        {
            _dialogueManager.DeregisterDialogueSpeaker(this);
        }

        public Vector3 GetWorldPos()
        {
            Vector3 diff = Vector3.zero;
            diff.x = Owner.Spatial.LocalCells.Bounds.Width / 2;
            // Shifted right by half the entity's cell-bounds width, e.g. a width of 4 adds 2 on x;
            // without a renderer the world origin is returned.
            return Owner.Renderer != null ? (Owner.Renderer as MeshRenderModule).PrefabInstance.transform.position + diff : Vector3.zero;
        }
    }
}
