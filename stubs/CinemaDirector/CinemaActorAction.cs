// Stands in for Cinema Director: CinemaActorAction, an action on the group's actor that starts at Firetime and lasts Duration.
using UnityEngine;

namespace CinemaDirector
{
    public abstract class CinemaActorAction : MonoBehaviour
    {
        /// <summary>Seconds from the start of the cutscene.</summary>
        public float Firetime;

        /// <summary>Seconds the action runs.</summary>
        public float Duration;

        public abstract void Trigger(GameObject Actor);

        /// <summary>Each frame while the action runs, with the time since its Firetime.</summary>
        public virtual void UpdateTime(GameObject Actor, float runningTime, float deltaTime)
        {
        }

        public abstract void End(GameObject Actor);
    }
}
