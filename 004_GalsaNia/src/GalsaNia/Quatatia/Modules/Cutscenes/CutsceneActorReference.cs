/*
 * Pairs a scene object with the cutscene role it fills, and remembers its transform so the object
 * can be put back after the cutscene.
 */
using GalsaNia.Quatatia.Modules.Cutscenes;
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.Messages;

namespace GalsaNia.Quatatia.Modules.Cutscenes
{
	public class CutsceneActorReference
	{
		public CutsceneActorReference(GameObject actorGameObject, CutsceneActor actorType)
		{
            ActorGameObject = actorGameObject;
            ActorType = actorType;
            // Captured at construction, so the reference must be created before the cutscene moves
            // the actor onto a placeholder.
            OriginalPosition = actorGameObject.transform.position;
            OriginalRotation = actorGameObject.transform.rotation;
		}

        public GameObject ActorGameObject { get; private set; }
        public CutsceneActor ActorType { get; private set; }
        public Vector3 OriginalPosition { get; private set; }
        public Vector3 FinalPosition { get; set; }
        public Quaternion OriginalRotation { get; private set; }
	}
}
