/*
 * Marks the spot in a cutscene prefab where an actor of ActorType is placed.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cutscenes
{
	public class CutscenePlaceHolder : MonoBehaviour
	{
        public CutsceneActor ActorType;
	}
}
