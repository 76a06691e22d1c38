// Stands in for Cinema Director: Cutscene, which plays its actor actions over time on the frame loop and then reports it has finished.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Play starts the clock; each frame the actor actions below the cutscene are triggered at
    /// their Firetime, updated while they run and ended after their Duration. The scene ends at
    /// Duration (or, when that is not set, when its last action ends) and raises CutsceneFinished
    /// from a later frame than Play.
    /// </summary>
    public class Cutscene : MonoBehaviour
    {
        /// <summary>Length in seconds; 0 means "until the last action has ended".</summary>
        public float Duration;

        public event EventHandler<CutsceneEventArgs> CutsceneFinished;

        private readonly List<RunningAction> _actions = new List<RunningAction>();
        private bool _playing;

        public float RunningTime { get; private set; }

        public void Play()
        {
            if (_playing)
            {
                return;
            }
            _actions.Clear();
            foreach (var action in GetComponentsInChildren<CinemaActorAction>(true))
            {
                _actions.Add(new RunningAction(action, GroupOf(action)));
            }
            RunningTime = 0f;
            _playing = true;
        }

        private float Length
        {
            get
            {
                return Duration > 0f ? Duration : _actions.Select(a => a.Action.Firetime + a.Action.Duration).DefaultIfEmpty(0f).Max();
            }
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            RunningTime += deltaTime;
            bool over = RunningTime >= Length;
            foreach (var running in _actions)
            {
                running.Advance(RunningTime, deltaTime, over);
            }
            if (over)
            {
                _playing = false;
                var handler = CutsceneFinished;
                if (handler != null)
                {
                    handler(this, new CutsceneEventArgs());
                }
            }
        }

        /// <summary>The nearest track group above the action.</summary>
        private static ActorTrackGroup GroupOf(CinemaActorAction action)
        {
            for (var t = action.transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<ActorTrackGroup>();
                if (group != null)
                {
                    return group;
                }
            }
            return null;
        }

        private class RunningAction
        {
            private readonly ActorTrackGroup _group;
            private bool _triggered;
            private bool _ended;
            private GameObject _actor;

            public RunningAction(CinemaActorAction action, ActorTrackGroup group)
            {
                Action = action;
                _group = group;
            }

            public CinemaActorAction Action { get; private set; }

            /// <summary>Actions of a group with no actor are skipped.</summary>
            public void Advance(float runningTime, float deltaTime, bool sceneOver)
            {
                if (_ended || Action == null)
                {
                    return;
                }
                if (!_triggered)
                {
                    if (runningTime < Action.Firetime)
                    {
                        // An action set to start after the scene's end never runs.
                        _ended = sceneOver;
                        return;
                    }
                    if (_group == null || _group.Actor == null)
                    {
                        _ended = true;
                        return;
                    }
                    _triggered = true;
                    _actor = _group.Actor.gameObject;
                    Action.Trigger(_actor);
                }
                float end = Action.Firetime + Action.Duration;
                if (runningTime < end && !sceneOver)
                {
                    Action.UpdateTime(_actor, runningTime - Action.Firetime, deltaTime);
                    return;
                }
                _ended = true;
                Action.End(_actor);
            }
        }
    }
}
