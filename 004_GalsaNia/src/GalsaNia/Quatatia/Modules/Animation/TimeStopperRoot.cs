/*
 * Empty marker component that limits which Animators a TimeStopper with a Root pauses.
 */
namespace GalsaNia.Quatatia.Modules.Animation
{
    using UnityEngine;

    public class TimeStopperRoot : MonoBehaviour
    {
    }
}
