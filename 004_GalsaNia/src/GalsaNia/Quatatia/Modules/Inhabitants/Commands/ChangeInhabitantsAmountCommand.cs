/*
 * Adds or removes dwarf villagers in the current park by a signed amount. Villagers are matched by
 * template id char_dwarf_N, where N runs over the positions between the old and the new count. A
 * positive change enables each matching entity or creates it with a fresh MongoId, starts a camera
 * tween to it and publishes a particle effect, while a negative change disables the matching
 * entities from the top down. Afterwards the park's CurrentDwarfInhabitants moves by the change,
 * and InhabitantAmountChangedMessage carries the new count. The amount and the ids created during
 * execution make up the transferred data.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inhabitants.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Services;
using UnityEngine;

#endregion

namespace GalsaNia.Quatatia.Modules.Inhabitants.Commands
{
    public class ChangeInhabitantsAmountCommand : AbstractCommand
    {
        private readonly int _change;
        /// <summary>
        /// Ids of entities created in ExecuteCommand; the list is empty until that has run, so the
        /// ids that AddTransferData sends depend on execution having come first.
        /// </summary>
        private readonly List<MongoId> _newIds;
        private readonly IFactoryManager _factoryManager;
        private readonly IGameConstants _gameConstants;
        private readonly ICoroutineStarter _starter;

        public ChangeInhabitantsAmountCommand(int change)
        {
            _change = change;
            _factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
            _gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
            _starter = ServiceLocator.Instance.GetService<ICoroutineStarter>();
            _newIds = new List<MongoId>();
        }

        public override string CommandName
        {
            get
            {
                return "changeInhabitantsAmount";
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("amount", _change);
            data.Add("ids", _newIds);
        }

        /// <summary>
        /// Waits until the villager's renderer exists, then lets the camera follow its prefab until
        /// FollowReached. It then enables the villager's data provider and, after two seconds,
        /// follows the player again. Both renderers must be MeshRenderModule, or the casts throw
        /// InvalidCastException.
        /// </summary>
        private IEnumerator TweenTo(VillagerDataProvider villager)
        {
            while (!villager.RendererInitialized)
            {
                yield return null;
            }
            DudeCam.Instance.Follow = ((MeshRenderModule)villager.Owner.Renderer).PrefabInstance.transform;
            while (!DudeCam.Instance.FollowReached)
            {
                yield return null;
            }
            villager.Owner.GetModule<VillagerDataProvider>().Enabled = true;
            yield return new WaitForSeconds(2);
            DudeCam.Instance.Follow = ((MeshRenderModule)PlayerModule.Instance.Owner.Renderer).PrefabInstance.transform;
        }

        protected override void ExecuteCommand()
        {
            if (_change >= 0)
            {
                // Raises the max_inhabitants_in_park statistic when the new count exceeds it; for
                // example, a count of 2, a change of 3 and a recorded maximum of 4 store 5.
                if (_instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants + _change > _statistics.GetStatValue("max_inhabitants_in_park"))
                {
                    _statistics.SetStat("max_inhabitants_in_park", _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants + _change);
                }
                // With a count of 2 and a change of 3, i runs 3, 4, 5, which covers char_dwarf_3
                // to char_dwarf_5; a change of 0 runs no iteration.
                for (int i = 1 + _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants; i <= _change + _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants; i++)
                {
                    GameEntity toEnable = _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS).FirstOrDefault(
                                                                                                                                                 each =>
                                                                                                                                                 each.GetModule<VillagerDataProvider>().Data.TemplateId == "char_dwarf_" + i);
                    // A dwarf not yet in the park is created and its id is recorded for the
                    // transfer, while an existing one is only enabled.
                    if (toEnable == null)
                    {
                        MongoId newId = MongoId.CreateNew();
                        _newIds.Add(newId);
                        toEnable = _factoryManager.CreateNewEntityAndAdd("char_dwarf_" + i, typeof(VOVillager), newId);
                    }
                    else
                    {
                        toEnable.GetModule<VillagerDataProvider>().Enabled = true;
                    }
                    _starter.StartCoroutine(TweenTo(toEnable.GetModule<VillagerDataProvider>()));
                    // --- MAAAGIC -----
                    ParticleVisualEffect magicEffect = new ParticleVisualEffect(toEnable.Spatial.Cell.ToWorldPos(), Vector3.zero, "DwarfMagicEffect", null);

                    _messageBus.Publish(new EffectMessage(this, magicEffect));
                    // ------ MAAAGIC END----
                }
            }
            else
            {
                int minVillager = _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants;
                int maxChange = _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants + _change;
                // With a count of 5 and a change of -2, maxChange is 3 and i runs 5, 4, disabling
                // char_dwarf_5 and char_dwarf_4. A missing entity is skipped without error, yet
                // the count is still lowered below.
                for (int i = minVillager; i > maxChange; i--)
                {
                    GameEntity toDisable = _instanceManager.Current.EntityManager.GetEntitiesOfType(GameEntityTypeStone.VILLAGERS).FirstOrDefault(
                        each =>
                        each.GetModule<VillagerDataProvider>().Data.TemplateId == "char_dwarf_" + i);
                    if (toDisable != null)
                    {
                        toDisable.GetModule<VillagerDataProvider>().Enabled = false;
                        // --- MAAAGIC -----
                        ParticleVisualEffect magicEffect = new ParticleVisualEffect(toDisable.Spatial.Cell.ToWorldPos(), Vector3.zero, "DwarfMagicEffect", null);

                        _messageBus.Publish(new EffectMessage(this, magicEffect));
                        // ------ MAAAGIC END----
                    }
                }
            }
            // Applied after both branches, because both loops take the old count as their start.
            _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants += _change;
            _messageBus.Publish(new InhabitantAmountChangedMessage(this, _instanceManager.Current.ParkManager.ParkData.CurrentDwarfInhabitants));
        }
    }
}
