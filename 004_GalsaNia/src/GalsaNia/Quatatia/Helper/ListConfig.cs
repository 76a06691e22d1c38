using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// Scene setup of a list: the layout group whose children show the items, and the item prefab
    /// that is copied in when the data outnumbers the children.
    /// </summary>
    public class ListConfig : MonoBehaviour
    {
        public LayoutGroup LayoutGroup;

        public GameObject Prefab;
    }
}
