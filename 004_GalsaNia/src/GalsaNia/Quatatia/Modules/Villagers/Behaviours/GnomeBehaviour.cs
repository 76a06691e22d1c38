/*
 * Keeps a gnome villager casting toward the "pixie_pray_center" waypoint whenever it has nothing
 * else to do. When the job queue is empty and no context menu is open, FillQueue queues a cast
 * animation and turns the gnome toward the waypoint's cell. If no effect is held, it also spawns a
 * "GnomeCast" particle effect on the gnome's model and starts the crystal magic loop sound at the
 * pixie house. When the queue has work or the menu is open, a held effect is detached and removed
 * after four seconds. The field is then cleared, so a later idle tick spawns a new effect.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Agents.Jobs;
using GalsaNia.Quatatia.Modules.Atmo;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Villagers.Behaviours
{
    public class GnomeBehaviour : IAgentBehaviour
    {
        VillagerGnomeModule _gnome;
        float _dtime = 0;
        DialogueModule _dialogueModule;
        ITerrain _terrain;
        IDialogueManager _dialogueManager;
        /// <summary>
        /// The effect of the current cast; null means none is held and the next idle tick creates
        /// one.
        /// </summary>
        ParticleVisualEffect _fx;
        IAtmoManager _atmoManager;
        ISoundManager _soundManager;

        public GnomeBehaviour(VillagerGnomeModule gnome, ITerrain terrain)
        {
            _gnome = gnome;
            _terrain = terrain;
            _dialogueModule = gnome.Owner.GetModule<DialogueModule>();
            _dialogueManager = ServiceLocator.Instance.GetService<IDialogueManager>();
            _atmoManager = ServiceLocator.Instance.GetService<IAtmoManager>();
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
        }

        public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime, IAgentController ctrl)
        {
            _dtime += dtime;
            if (AnimationJobs.Count <= 0 && !_dialogueModule.ContextMenuOpen)
            {
                AnimationJobs.Enqueue(new SpecialAnimationJob("cast", true, false));
                NavigationNode node = _terrain.GetNavigationNodeForWaypoint("pixie_pray_center");
                
                Cell cell = CellExtensions.FromNavigationNode(node);
                Owner.GetModule<AgentModule>().RotateAgentToCell(cell);
                if (_fx == null)
                {
                    MeshRenderModule renderer = Owner.Renderer as MeshRenderModule;
                    // The effect is created with zero vectors and the model's prefab instance
                    // transform as parent. Publishing EffectMessage hands it to listeners on the
                    // message bus.
                    _fx = new ParticleVisualEffect(Vector3.zero, Vector3.zero, "GnomeCast", renderer.PrefabInstance.transform);
                    ServiceLocator.Instance.GetService<IMessageBus>().Publish<EffectMessage>(new EffectMessage(this, _fx));
                    GameObject houseGO = _atmoManager.GetAtmoObjectsByName("house_pixie").FirstOrDefault();
                    // The sound plays only when an atmo object named "house_pixie" exists, using
                    // its SimpleAudioSource.
                    if (houseGO != null)
                    {
                        SimpleAudioSource source = houseGO.GetComponent<SimpleAudioSource>();
                        _soundManager.PlaySound("crystal_magic_loop", source, false);
                    }
                }
                else if (_fx.IsDestroyed())
                {
                    _fx = null;
                }

                _dtime = 0.0f;
            }
            else if (_fx != null)
            {
                if (!_fx.IsDestroyed())
                {
                    // The effect is detached from the model and scheduled for removal after 4
                    // seconds. The reference is cleared either way, so this branch runs once per
                    // effect.
                    _fx.DetachFromParent();
                    _fx.DelayedRemove(4f);
                }
                _fx = null;
            }
        }

        public void ResetTime()
        {
            _dtime = 0;
        }
    }
}
