/*
 * Sequencer step for the first fight: it fades the screen in, plays the "FirstCombatCutscene" and
 * finishes only when that cutscene reports it is done. The advisor and the player's character are
 * found among the combatants by their definition ids, and their prefab instances are cast as
 * cutscene actors. Completion comes from a message bus subscription that is disposed on the
 * matching finish message, so Done runs at most once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Cutscenes;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Sequencer.States;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.SequencerStates
{
    public class SequencerStateEnterFirstCombat : AbstractSequencerState
    {
        private ICoroutineStarter _coroutineStarter;
        private IMessageBus _bus;
        private MessageSubscriptionToken _token;
        private IEnumerable<GameEntity> _combatants;

        public SequencerStateEnterFirstCombat(ICoroutineStarter coroutineStarter, IMessageBus bus, IEnumerable<GameEntity> combatants) : base()
        {
            _coroutineStarter = coroutineStarter;
            _bus = bus;
            _combatants = combatants;
        }

        public override void DeInit()
        {
        }

        public override void Init()
        {
        }

        private void FadeFinished()
        {
            
        }

        public override void Process()
        {
            _coroutineStarter.StartCoroutine(FadeOut());

            // First throws if no advisor or player combatant is present. A renderer that is not a
            // MeshRenderModule gives null here and fails on PrefabInstance.
            var actors = new List<CutsceneActorReference>()
            {
                new CutsceneActorReference((_combatants.First(e => e.GetModule<Park.GameObjectDefinition>().Id == "combatant_advisor").Renderer as MeshRenderModule).PrefabInstance, CutsceneActor.Actor1),
                new CutsceneActorReference((_combatants.First(e => e.GetModule<Park.GameObjectDefinition>().Id == "combatant_Female" || e.GetModule<Park.GameObjectDefinition>().Id == "combatant_Male").Renderer as MeshRenderModule).PrefabInstance, CutsceneActor.Player),
            };

            // The cutscene is passed this state and a fixed world position.
            _bus.Publish(new StartCutsceneMessage("FirstCombatCutscene", new Vector3(-128, 0, 28), this, actors));
            _token = _bus.Subscribe<CutsceneFinishedMessage>(OnCutSceneFinished);
        }

        private void OnCutSceneFinished(CutsceneFinishedMessage obj)
        {
            // Finish messages from other cutscenes are ignored, and the subscription stays alive.
            if (obj.CutsceneId == "FirstCombatCutscene")
            {
                _token.Dispose();

                Done();
            }
        }

        IEnumerator FadeOut()
        {
            yield return ScreenFader.Instance.FadeToClearRoutine();
        }
    }
}
