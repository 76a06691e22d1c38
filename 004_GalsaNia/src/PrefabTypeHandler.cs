/*
 * Stores loaded prefabs in a PrefabRepository. A collection is stored under each prefab's own
 * name; a single prefab is stored under the definition name, a dot and the prefab name, so "ui"
 * and "Button" give "ui.Button".
 */
using GalsaNia.Core.Resources;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabTypeHandler : IResourceTypeHandler
{
    private PrefabRepository _prefabRepository;

    public PrefabTypeHandler(PrefabRepository prefabRepository)
    {
        _prefabRepository = prefabRepository;
    }

    public IEnumerator Handle(ResourceDefinition def, object data)
    {
        var receivedData = data as IEnumerable;

        if (receivedData != null)
        {
            // The foreach casts each element to GameObject and throws on any element of another
            // type.
            foreach (GameObject prefab in receivedData)
            {
                _prefabRepository.Add(prefab.name, prefab);
            }
        }
        else
        {
            var prefab = (GameObject)data;
            _prefabRepository.Add(def.name + "." + prefab.name, prefab);
        }

        yield return null;
    }
}
