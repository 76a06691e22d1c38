/*
 * Shows the strength as localized text, looking up a key built from the enum name, e.g.
 * connection_strenght_low.
 */
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Scripts.Services
{
    public class ConnectionVisualizationText : AbstractConnectionVisualization
    {
        public Text ConnectionText;

        override public void UpdateVisualization(ConnectionStrenght currentStrength)
        {
            ConnectionText.text = Loca.Get("connection_strenght_" + currentStrength);
        }
    }
}
