/*
 * Bus request asking for a cutscene prefab, chosen by id, to be spawned at a position and played.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cutscenes.Messages
{
    public class StartCutsceneMessage : MessageBase
    {
        public StartCutsceneMessage(string cutsceneId, Vector3 position, object sender, List<CutsceneActorReference> actors = null) :
            base(sender)
        {
            CutsceneId = cutsceneId;
            Position = position;
            Actors = actors;
        }
        public string CutsceneId { get; set; }
        public Vector3 Position { get; set; }
        /// <summary>
        /// Actors to bind to matching placeholders; this is optional, and null skips binding.
        /// </summary>
        public List<CutsceneActorReference> Actors { get; set; }
    }
}
