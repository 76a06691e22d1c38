/*
 * Unity component that presents its GameObject as a dialogue speaker, with a name, a bubble color
 * and a world position. It registers with the dialogue manager on enable and deregisters on
 * disable, so each registration is paired with a removal.
 */
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Dialogues.Scripts
{
    public class DialogueSpeaker : MonoBehaviour, IDialogueSpeaker
    {
        public string Name;
        /// <summary>
        /// The white default matches the color DialogueViewModel uses for the bubble when there is
        /// no speaker.
        /// </summary>
        public Color Color = Color.white;

        public Color SpeakerColor
        {
            get { return Color; }
        }
        
        public string SpeakerName
        {
            get { return Name; }
        }

        public Vector3 GetWorldPos()
        {
            return transform.position;
        }

        private void OnEnable()
        {
            ServiceLocator.Instance.GetService<IDialogueManager>().RegisterDialogueSpeaker(this);
        }

        private void OnDisable()
        {
            ServiceLocator.Instance.GetService<IDialogueManager>().DeregisterDialogueSpeaker(this);
        }
    }
}
