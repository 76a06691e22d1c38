/*
 * Bus message published when a cutscene starts playing, carrying its id, its spawn position and
 * the actors bound to it.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cutscenes.Messages
{
    public class CutsceneStartedMessage : MessageBase
    {
        public CutsceneStartedMessage(string cutsceneId, Vector3 position, object sender, List<CutsceneActorReference> actors = null) :
            base(sender)
        {
            CutsceneId = cutsceneId;
            Position = position;
            Actors = actors;
        }
        public string CutsceneId { get; set; }
        public Vector3 Position { get; set; }
        /// <summary>
        /// Null when the start request supplied no actors.
        /// </summary>
        public List<CutsceneActorReference> Actors { get; set; }
    }
}
