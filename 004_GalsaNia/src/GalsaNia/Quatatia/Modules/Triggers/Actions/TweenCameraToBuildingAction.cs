/*
 * Trigger action that points the camera at a building for three seconds and then gives the camera
 * back to whatever it followed before.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Park;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    [Serializable]
    public class TweenCameraToBuildingAction : VOAction
    {
        public TweenCameraToBuildingAction()
        {
        }

        [JsonProperty("building_id")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("buildings", "identifier")]
        public string BuildingId { get; set; }

        public override void Execute(System.Collections.Generic.Dictionary<GlobalActionParam, object> globalActionParams)
        {
            var instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            var coroutineStarter = ServiceLocator.Instance.GetService<ICoroutineStarter>();
            var buildings = instanceManager.Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.BUILDINGS);
            // Picks the first building entity whose template id equals BuildingId; if there is
            // none, the action does nothing.
            var building = buildings.FirstOrDefault(e => e.GetModule<BuildingDataProvider>().Template.Id == BuildingId);
            if (building == null)
            {
                return;
            }
            // The move runs as a coroutine, so Execute returns before the camera moves back.
            coroutineStarter.StartCoroutine(TweenTo(building));
        }

        private IEnumerator TweenTo(GameEntity entity)
        {
            var oldFollow = DudeCam.Instance.Follow;
            // The building's renderer must be a MeshRenderModule, and the camera follows its
            // prefab instance.
            DudeCam.Instance.Follow = (entity.Renderer as MeshRenderModule).PrefabInstance.transform;
            yield return new WaitForSeconds(3.0f);
            // Restores the earlier target even if something else changed Follow during the wait.
            DudeCam.Instance.Follow = oldFollow;
        }
    }
}
