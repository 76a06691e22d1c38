using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Resource
{
    public interface IGameObjectPool
    {
        /// <summary>
        /// Retrieves a new prefab instance with the passed prefab
        /// native to the pool.
        /// </summary>
        GameObject GetPrefabInstance(GameObject prefab);

        /// <summary>
        /// Retrieves a new prefab instance with the intended name.
        /// </summary>
        GameObject GetPrefabInstance(String prefabName);

        /// <summary>
        /// Counterpart to both GetPrefabInstance overloads; instances handed out by either are
        /// returned here.
        /// </summary>
        void ReturnPrefabInstanceToPool(GameObject prefabInstance);

        /// <summary>
        /// Pools are addressed by prefab name here.
        /// </summary>
        void DestroyPrefabPool(String prefabName);
    }
}
