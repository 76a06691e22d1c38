using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Extension.Scripts;
using GalsaNia.TerrainCreation.LevelEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Scripts.Tools
{
    [ExecuteInEditMode]
    public class DatabaseComponent : SnappableObject, IDatabaseComponent
    {
        public string Identifier;

        public string Type;

        public ContainedItem[] ContainedItems;

        public string[] IgnoreExtensions;

        public GameObject GameObject
        {
            get { return gameObject; }
        }
        public virtual IDBInfo GetDBInfo()
        {
            return new DBInfo
            {
                identifier = Identifier,
                type = Type,
                cell_x = X,
                cell_y = -Y,
                cell_z = (int)Mathf.Round(Z * 2f),
                rotation = transform.localEulerAngles.y,
                scale = transform.localScale.x,
                items = ContainedItems,
                extension_ids = GetExtensionIds()
            };
        }

        public void OnEnable()
        {
            
        }

        /// <summary>
        ///     Returns id(s) of extension in game
        /// </summary>
        /// <returns></returns>
        public string[] GetExtensionIds()
        {
            var ids = new List<string>();
            var extensions = FindObjectsOfType<ExtensionConfig>();
            foreach (var extension in extensions)
            {
                if (Vector3.Distance(extension.transform.position, transform.position) <= extension.Range)
                {
                    if (IgnoreExtensions == null || !IgnoreExtensions.Contains(extension.name))
                        ids.Add(extension.name);
                }
            }
            return ids.ToArray();
        }

        public int X
        {
            get { return Mathf.RoundToInt(transform.position.x); }
        }
        public int Y
        {
            get { return Mathf.RoundToInt(transform.position.z); }
        }
        public float Z
        {
            get { return transform.position.y; }
        }
#if UNITY_EDITOR

        public void OnDrawGizmosSelected()
        {
            Gizmos.DrawIcon(transform.position + new Vector3(0f, 1f, 0f), "icon_database");
            switch (Type)
            {
                case "barricade":
                    Gizmos.DrawIcon(transform.position + new Vector3(1f, 1f, 0f), "icon_barricade");
                    break;
                case "animal":
                    Gizmos.DrawIcon(transform.position + new Vector3(1f, 1f, 0f), "icon_animal");
                    break;
            }
        }
#endif
    }
}
