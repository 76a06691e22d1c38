/*
 * Keeps instances per prefab asset in _pool, and an inactive instance counts as free.
 * GetPrefabInstance reuses and reactivates the first free instance, or instantiates a new one and
 * adds it to the pool. ReturnPrefabInstanceToPool frees an instance by deactivating and
 * unparenting it. DestroyPrefabPool only drops the list for a prefab and leaves its instances in
 * the scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Resource
{
    public class GameObjectPool : IGameObjectPool
    {
        private Dictionary<GameObject, List<GameObject>> _pool = null;
        private PrefabRepository _prefabRepo;

        public GameObjectPool(PrefabRepository prefabRepo)
        {
            this._pool = new Dictionary<GameObject, List<GameObject>>();
            this._prefabRepo = prefabRepo;
        }

        /// <summary>
        /// Returns null when the repository has no entry under this name.
        /// </summary>
        public GameObject GetPrefabInstance(string prefabName)
        {
            if (this._prefabRepo.Contains(prefabName))
            {
                return this.GetPrefabInstance(this._prefabRepo.GetEntry(prefabName));
            }
            return null;
        }

        public GameObject GetPrefabInstance(GameObject prefab)
        {
            GameObject go = null;
            List<GameObject> prefabPool = null;
            if (!this._pool.ContainsKey(prefab))
            {
                prefabPool = new List<GameObject>();
                this._pool[prefab] = prefabPool;
            }else{
                prefabPool = this._pool[prefab];
            }
            List<GameObject> remove = new List<GameObject>();
            foreach (GameObject obj in prefabPool)
            {
                // Unity's bool conversion is false for destroyed objects. Those entries are
                // collected and removed after the loop, because removing inside foreach would
                // throw.
                if (!obj)
                {
                    remove.Add(obj);
                    continue;
                }
                // An active instance is treated as in use, so the first inactive one is taken.
                if (!obj.activeInHierarchy)
                {
                    go = obj;
                    break;
                }
            }
            remove.ForEach((@remove) => {
                prefabPool.Remove(@remove);
            });
            remove = null;
            if (!go)
            {
                // A null or destroyed prefab leaves go null, and null is returned. A new instance
                // starts at the origin with no rotation and takes the prefab's name, so it has no
                // "(Clone)" suffix.
                if (prefab)
                {
                    go = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
                    go.name = prefab.name;
                    prefabPool.Add(go);
                    return go;
                }
            }
            else
            {
                // A reused instance keeps the position it had when it was returned, and it has no
                // parent.
                go.SetActive(true);
            }
            return go;
        }

        public void DestroyPrefabPool(string prefabName)
        {
            GameObject prefab = this._prefabRepo.GetEntry(prefabName);
            // The double negation uses Unity's bool conversion, so nothing happens for a null or
            // destroyed prefab.
            if (!!prefab)
            {
                this._pool[prefab] = null;
                this._pool.Remove(prefab);
            }
        }

        public void ReturnPrefabInstanceToPool(GameObject prefabInstance)
        {
            // Deactivating is what marks the instance free for GetPrefabInstance.
            prefabInstance.SetActive(false);
            prefabInstance.transform.parent = null;
        }
    }
}
