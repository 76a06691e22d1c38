/*
 * Adapts the resource handler interface to asset bundles: Handle casts the loaded data to
 * AssetBundle and returns the subclass's ProcessAssetBundle coroutine.
 */
using GalsaNia.Core.Resources;
using System.Collections;
using UnityEngine;

public abstract class AssetBundleTypeHandler : IResourceTypeHandler
{
    #region IResourceTypeHandler implementation


    public IEnumerator Handle(ResourceDefinition def, object data)
    {
        return ProcessAssetBundle(def, (AssetBundle)data);
    }

    protected abstract IEnumerator ProcessAssetBundle(ResourceDefinition def, AssetBundle ab);

    #endregion
}
