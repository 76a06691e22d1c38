/*
 * Holds a distance value, a dialogue string and a visited flag, which starts as false in every new
 * instance.
 */
namespace GalsaNia.Quatatia.Modules.Agents.Behaviours.Helpers
{
    public class DialogueWaypoint
    {
        public DialogueWaypoint(float distanceLocation, string dialogueLoca)
        {
            DistanceLocation = distanceLocation;
            DialogueLoca = dialogueLoca;
            Visited = false;
        }

        public float DistanceLocation { get; set; }
        public string DialogueLoca { get; set; }
        public bool Visited { get; set; }
    }
}
