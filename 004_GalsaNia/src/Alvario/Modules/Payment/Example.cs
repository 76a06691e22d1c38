using UnityEngine;

namespace Alvario.Modules.Payment
{
    /// <summary>
    /// The payment module's example-scene component, which is not among the sources; StressTest
    /// builds on it.
    /// </summary>
    public class Example : MonoBehaviour
    {
    }
}
