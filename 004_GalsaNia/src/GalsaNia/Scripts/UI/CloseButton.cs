/*
 * An empty component whose only effect is being present on a GameObject.
 */
using UnityEngine;

namespace GalsaNia.Scripts.UI
{
    public class CloseButton : MonoBehaviour
    {
    }
}
