/*
 * Editor-side component for placing a ground in a scene and exporting it. While in the editor it
 * keeps the object unrotated and snapped to whole grid cells. GetDBInfo turns its transform into a
 * GroundDBInfo record with its identifier, allowed types and current type. World x and z map to
 * cell X and Y, and world y to height.
 */
using GalsaNia.Scripts.Tools;
using GalsaNia.Quatatia.Park;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Grounds.Scripts
{
    public class GroundDBInfo : IDBInfo
    {
        public string identifier { get; set; }
        public string type { get; set; }

        public int cell_x { get; set; }
        public int cell_y { get; set; }
        public int cell_z { get; set; }

        public List<GroundType> allowed_types { get; set; }
        public GroundType current_type { get; set; }
    }

    [ExecuteInEditMode]
    public class GroundDatabaseComponent : MonoBehaviour, IDatabaseComponent
    {
        public string Identifier;

        public GroundType CurrentGroundType;
        public List<GroundType> AllowedGroundTypes;

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        private Vector3 _localScale;

        public virtual IDBInfo GetDBInfo()
        {
            // Cell Y is negated, and height is doubled and rounded. For example, position (3.7,
            // 0.5, -2.2) gives X 3, Y -3 and Z 0.5, so cell_x 3, cell_y 3 and cell_z 1.
            return new GroundDBInfo
            {
                cell_x = X,
                cell_y = -Y,
                cell_z = (int)Mathf.Round(Z * 2f),
                identifier = Identifier,
                type = GameEntityTypeStone.GROUNDS,
                allowed_types = AllowedGroundTypes,
                current_type = CurrentGroundType
            };
        }

        void Update()
        {
            if (!Application.isEditor)
                return;

            transform.localRotation = Quaternion.Euler(Vector3.zero);

            // A scale change is recorded and snapping is skipped for that frame; otherwise any x
            // or z that is not already a whole number is snapped.
            if(Vector3.Distance(_localScale, transform.localScale) > 0f)
            {
                _localScale = transform.localScale;
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }
            else if ((transform.position.x < X || transform.position.x > X) || (transform.position.z < Y || transform.position.z > Y))
            {
                SnapToGrid();
            }
        }

        public void SnapToGrid()
        {
            // Height keeps the current world y; only x and z move to floored values.
            transform.position = new Vector3(X, Z, Y);
        }

        public int X
        {
            get
            {
                float rootPosX = transform.position.x;
                return Mathf.FloorToInt(rootPosX);
            }
        }

        public int Y
        {
            get
            {
                float rootPosZ = transform.position.z;
                return Mathf.FloorToInt(rootPosZ);
            }
        }

        public float Z
        {
            get
            {
                return transform.position.y;
            }
        }
    }
}
