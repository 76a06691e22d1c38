/*
 * Bus message published when a cutscene ends, carrying its id, the position of its instance and
 * the actors it used.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cutscenes.Messages
{
    public class CutsceneFinishedMessage : MessageBase
    {
        public CutsceneFinishedMessage(string cutsceneId, Vector3 position, object sender, List<CutsceneActorReference> actors = null) :
            base(sender)
        {
            CutsceneId = cutsceneId;
            Position = position;
            Actors = actors;
        }
        public string CutsceneId { get; set; }
        public Vector3 Position { get; set; }
        /// <summary>
        /// CutsceneComponent fills in each actor's FinalPosition before publishing this message;
        /// the list is null when no actors were supplied.
        /// </summary>
        public List<CutsceneActorReference> Actors { get; set; }

    }
}
