/*
 * Level-editor data for enemy encounters. EnemyData and VictoryInfo are serialized fields on
 * EncounterDatabaseComponent, which sits in the scene and snaps onto a nearby navigation node. It
 * exports an EncounterDBInfo record with its cell coordinates, enemies, rewards and type.
 */
using System;
using System.Linq;
using GalsaNia.Scripts.Tools;
using GalsaNia.TerrainCreation.LevelEditor;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Enemies {
	[Serializable]
	public class EnemyData
	{
		public string enemy_id;
		public int level;
	}
	
	[Serializable]
	public class VictoryInfo
	{
		public int granted_xp;
		public int granted_default;

        public ContainedItem[] granted_products;
    }

    public class EncounterDBInfo : IDBInfo
    {
        public string identifier { get; set; }

        public string type { get; set; }

        public int cell_x { get; set; }

        public int cell_y { get; set; }

        public int cell_z { get; set; }

        public EnemyData[] enemy_data { get; set; }

        public VictoryInfo victory_info { get; set; }
    }
	
	public class EncounterDatabaseComponent : SnappableObject, IDatabaseComponent
	{
		public EnemyData[] EnemyData;

		public VictoryInfo VictoryInfo;

		public GameObject GameObject
		{
			get
			{
				return gameObject;
			}
		}

		public IDBInfo GetDBInfo()
		{
			// Maps the transform to cell coordinates: at (3.4, 1.5, 7.6), X is 3, Y is 8 and Z is
			// 1.5, giving cell_x 3, cell_y -8 and cell_z 3 in half-unit steps.
			return new EncounterDBInfo()
			{
				cell_x = X,
				cell_y = -Y,
				cell_z = Mathf.RoundToInt(Z * 2f),

				enemy_data = EnemyData,

				victory_info = VictoryInfo,

				type = "encounter"
			};
		}

		public int X
		{
			get {return Mathf.RoundToInt(transform.position.x);}
		}

		public int Y
		{
			get {return Mathf.RoundToInt(transform.position.z);}
		}

		public float Z
		{
			get {return transform.position.y;}
		}

		public void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position + new Vector3(0f, 1f, 0f), "icon_encounter");
            // The two-value vector leaves z at 0, so the half-unit-tall cube sits with its base on
            // the position.
            Gizmos.DrawCube(transform.position + new Vector3(0f, 0.25f), new Vector3(1f, 0.5f, 1f));
		}

        public override void Snap()
        {
            base.Snap();

            SnapToNavNode();
        }

        public void SnapToNavNode()
        {
            // find closest node nearby
            SceneNavigationNode node = FindObjectsOfType<SceneNavigationNode>().OrderBy(
                t => (t.transform.position - transform.position).sqrMagnitude
            ).FirstOrDefault(
                t => (t.transform.position - transform.position).sqrMagnitude < 2f
            );

            if(node != null)
            {
                transform.position = node.transform.position;
            }
        }
    }
}
