/*
 * Base for connection displays; by default UpdateVisualization ignores the strength.
 */
using UnityEngine;

namespace GalsaNia.Scripts.Services
{
    public abstract class AbstractConnectionVisualization : MonoBehaviour
    {
        public virtual void UpdateVisualization(ConnectionStrenght currentStrength)
        {
        }
    }
}
