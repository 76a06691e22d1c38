// Stands in for Cinema Director: ActorTrackGroup, the group of tracks whose actions act on one actor.
using UnityEngine;

namespace CinemaDirector
{
    public class ActorTrackGroup : MonoBehaviour
    {
        /// <summary>The object the group's actions act on.</summary>
        public Transform Actor;
    }
}
