using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Attachment
{
    /// <summary>
    /// Marks the point of an attachable asset that is placed on an attachment point, and names the
    /// point it goes to when the caller names none.
    /// </summary>
    public class AttachmentTarget : MonoBehaviour
    {
        /// <summary>
        /// AttachmentId of the point this asset goes to by default.
        /// </summary>
        public string TargetId;

        /// <summary>
        /// When set, the asset is kept on the point under this key instead of its own asset id.
        /// </summary>
        public string TargetParent;
    }
}
