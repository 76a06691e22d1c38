using GalsaNia.Core.Resources;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base for handlers whose loaded data is an AssetBundle. A cast failure throws
/// InvalidCastException before the subclass runs.
/// </summary>
public abstract class AssetBundleTypeHandler : IResourceTypeHandler
{
    #region IResourceTypeHandler implementation


    public IEnumerator Handle(ResourceDefinition def, object data)
    {
        var receivedData = (AssetBundle)data;
        return ProcessAssetBundle(def, receivedData);
    }

    protected abstract IEnumerator ProcessAssetBundle(ResourceDefinition def, AssetBundle ab);

    #endregion
}
