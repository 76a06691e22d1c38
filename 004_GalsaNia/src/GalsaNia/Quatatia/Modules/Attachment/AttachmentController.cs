using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Attachment
{
    /// <summary>
    /// An attachment point inside a prefab (a hand, a back, a hat spot). Assets attached here are
    /// parented to this transform so they follow it, and are kept by the key they were attached
    /// under until they are detached again.
    /// </summary>
    public class AttachmentController : MonoBehaviour
    {
        /// <summary>
        /// The name the attachment modules look this point up by; unique within one prefab.
        /// </summary>
        public string AttachmentId;

        private readonly Dictionary<string, Transform> _attached = new Dictionary<string, Transform>();

        /// <summary>
        /// A snapshot of the keys, so callers may detach while walking it.
        /// </summary>
        public IEnumerable<string> AttachedAssetIds
        {
            get { return _attached.Keys.ToArray(); }
        }

        public bool IsGameObjectAttached(string assetId)
        {
            return assetId != null && _attached.ContainsKey(assetId);
        }

        /// <summary>
        /// Parents the asset that holds placement to this point, so that placement (the asset's
        /// own root, or a target transform inside it) lands exactly on the point. A second asset
        /// under the same key replaces the first in the lookup.
        /// </summary>
        public void Attach(string assetId, Transform placement)
        {
            Transform asset = placement.root;
            asset.SetParent(transform, false);
            asset.localPosition = Vector3.zero;
            asset.localRotation = Quaternion.identity;

            if (placement != asset)
            {
                asset.position += transform.position - placement.position;
            }

            _attached[assetId] = asset;
        }

        /// <summary>
        /// Takes the asset off this point and out of the hierarchy; null if nothing is attached
        /// under that key.
        /// </summary>
        public Transform Detach(string assetId)
        {
            Transform asset;
            if (assetId == null || !_attached.TryGetValue(assetId, out asset))
                return null;

            _attached.Remove(assetId);
            if (asset != null)
            {
                asset.SetParent(null, true);
            }

            return asset;
        }
    }
}
