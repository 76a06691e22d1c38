/*
 * Plays cutscene prefabs one at a time in response to StartCutsceneMessage on the bus. A request
 * that arrives while another cutscene plays waits in a queue, and the finish handler starts it.
 * Starting loads the prefab from Resources, binds each placeholder to the first supplied actor of
 * the same type, moves that actor onto the placeholder, and publishes CutsceneStartedMessage.
 * Finishing destroys the instance, returns the actors to where they were, and publishes
 * CutsceneFinishedMessage. The objects in DeactivateComponents are hidden while cutscenes run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using CinemaDirector;
using GalsaNia.Core.Utils;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Agents;

namespace GalsaNia.Quatatia.Modules.Cutscenes
{
    public class CutsceneComponent : ViewModelBehavior
    {
        /// <summary>
        /// Objects switched off when a cutscene is requested and switched back on when one
        /// finishes.
        /// </summary>
        public List<GameObject> DeactivateComponents;

        private Cutscene _currentCutscene;
        private string _currentCutsceneId;
        /// <summary>
        /// The actor list of the running request, kept so that OnCutsceneFinished can restore those
        /// actors.
        /// </summary>
        private List<CutsceneActorReference> _currentActorReferences;
        /// <summary>
        /// A queue, so waiting requests play in the order they arrived.
        /// </summary>
        private Queue<StartCutsceneMessage> _cutsceneQueue = new Queue<StartCutsceneMessage>();

        protected override void registerServices()
        {
            base.registerServices();
            _bus.Subscribe<StartCutsceneMessage>(OnStartCutscene);
        }

        void OnStartCutscene(StartCutsceneMessage msg)
        {
            // The listed objects are hidden even when the request only waits in the queue.
            foreach (var go in DeactivateComponents)
            {
                go.SetActive(false);
            }

            if (_currentCutscene != null)
            {
                _cutsceneQueue.Enqueue(msg);
                return;
            }
            // LoadCutscene throws when no prefab exists for the id.
            GameObject cutsceneObject = LoadCutscene(msg.CutsceneId, msg.Position);
            _currentCutscene = cutsceneObject.GetComponent<Cutscene>();
            CutscenePlaceHolder[] placeHolders = cutsceneObject.GetComponentsInChildren<CutscenePlaceHolder>();
            _currentActorReferences = msg.Actors;
            if (msg.Actors != null)
            {
                foreach (CutscenePlaceHolder placeHolder in placeHolders)
                {
                    CutsceneActorReference actorReference = null;
                    // The first actor whose ActorType matches is used. Placeholders with no
                    // matching actor are left untouched.
                    foreach (CutsceneActorReference actor in msg.Actors)
                    {
                        if (actor.ActorType == placeHolder.ActorType)
                        {
                            actorReference = actor;
                            break;
                        }
                    }
                    if (actorReference != null)
                    {
                        // The placeholder's parent must carry an ActorTrackGroup, whose Actor is
                        // redirected to the real scene object.
                        ActorTrackGroup actorTracks = placeHolder.gameObject.transform.parent.GetComponent<ActorTrackGroup>();
                        actorTracks.Actor = actorReference.ActorGameObject.transform;

                        actorReference.ActorGameObject.transform.position = placeHolder.gameObject.transform.position;
                        actorReference.ActorGameObject.transform.rotation = placeHolder.gameObject.transform.rotation;
                        // The placeholder is hidden so that only the real actor appears in its
                        // place.
                        placeHolder.gameObject.SetActive(false);
                    }
                }
            }
            _currentCutsceneId = msg.CutsceneId;
            Logger.Log("playing cutscene: " + _currentCutsceneId);
            if (_currentCutscene != null)
            {

                _bus.Publish(new CutsceneStartedMessage(msg.CutsceneId, msg.Position, this, msg.Actors));
                _currentCutscene.Play();
                _currentCutscene.CutsceneFinished += OnCutsceneFinished;
            }
        }

        void OnCutsceneFinished(object sender, CutsceneEventArgs e)
        {
            foreach (var go in DeactivateComponents)
            {
                go.SetActive(true);
            }
            Logger.Log("cutscene finished: " + _currentCutsceneId);
            // Destroy takes effect after the current frame, so the cutscene's transform can still
            // be read below for the finished message.
            Destroy(_currentCutscene.gameObject);
            if (_currentActorReferences != null)
            {
                foreach (var actorReference in _currentActorReferences)
                {
                    // FinalPosition stores where the cutscene left the actor before the actor goes
                    // back to its original position and rotation. Listeners of
                    // CutsceneFinishedMessage can read it from the list.
                    actorReference.FinalPosition = actorReference.ActorGameObject.transform.position;
                    actorReference.ActorGameObject.transform.position = actorReference.OriginalPosition;
                    actorReference.ActorGameObject.transform.rotation = actorReference.OriginalRotation;
                    IAgentController agentController = actorReference.ActorGameObject.GetComponent<IAgentController>();
                    if (agentController != null)
                    {
                        agentController.Reset();
                    }
                }
            }
            _bus.Publish(new CutsceneFinishedMessage(_currentCutsceneId, _currentCutscene.transform.position, this, _currentActorReferences));
            // Cleared before dequeuing so that the queued request starts instead of being queued
            // again. OnStartCutscene then hides DeactivateComponents again, right after they were
            // shown.
            _currentCutscene = null;

            if (_cutsceneQueue.Count > 0)
            {
                OnStartCutscene(_cutsceneQueue.Dequeue());
            }
        }

        private GameObject LoadCutscene(string name, Vector3 position)
        {
            // For example, the id "Intro" loads the Resources path Prefabs/Cutscenes/Intro. The
            // instance is named after the id and parented under this component.
            string path = string.Format("Prefabs/Cutscenes/{0}", name);
            var prefabTemplate = Resources.Load<GameObject>(path);
            if (prefabTemplate != null)
            {
                var instance = GameObject.Instantiate(prefabTemplate) as GameObject;
                instance.name = name;
                instance.transform.SetParent(transform, false);
                instance.transform.position = position;
                return instance;
            }
            throw new System.Exception("No prefab found for notification " + name);
        }

    }
}
