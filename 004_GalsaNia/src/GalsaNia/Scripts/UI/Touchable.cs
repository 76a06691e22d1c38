/*
 * A Text component whose Awake only calls the base, adding no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.UI
{
    public class Touchable : Text
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
