/*
 * Pauses and resumes Animators under named tags, so with overlapping pauses an Animator is only
 * released once every tag that stopped it has been resumed. It also disables an optional
 * EventSystem while paused and, when PauseTweens is set, pauses all LeanTween tweens.
 */
namespace GalsaNia.Quatatia.Modules.Animation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine.EventSystems;
    using UnityEngine;

    public class TimeStopper : MonoBehaviour
    {
        public EventSystem InputSystem;
        public TimeStopperRoot Root;
        public bool PauseTweens;

        public string Tag = "Standard";

        private Dictionary<Animator, List<string>> _currentStops = new Dictionary<Animator, List<string>>();

        public void StopTime(string timetag)
        {
            if (InputSystem != null)
            {
                InputSystem.enabled = false;
            }

            // With Root set, only Animators whose nearest TimeStopperRoot parent is that Root are
            // affected; otherwise every active Animator in the scene is.
            IEnumerable<Animator> animators;
            if (Root != null)
            {
                Animator[] allAnimators = FindObjectsOfType<Animator>();
                List<Animator> animatorList = new List<Animator>();
                foreach (Animator animator in allAnimators)
                {
                    if (animator.GetComponentInParent<TimeStopperRoot>() == Root)
                    {
                        animatorList.Add(animator);
                    }
                }
                animators = animatorList;
            }
            else
            {
                animators = FindObjectsOfType<Animator>();
            }

            foreach (Animator animator in animators)
            {
                List<string> stops;
                // Animators already stopped just collect the extra tag. Animators that something
                // else disabled are not recorded, so ResumeTime never enables them. For example,
                // StopTime(a), StopTime(b) then ResumeTime(a) keeps the Animator off, and
                // ResumeTime(b) enables it.
                if (_currentStops.TryGetValue(animator, out stops))
                {
                    if (!stops.Contains(timetag))
                    {
                        stops.Add(timetag);
                    }
                }
                else if (animator.enabled)
                {
                    _currentStops.Add(animator, new List<string> { timetag });
                    animator.enabled = false;
                }
            }

            if (this.PauseTweens)
            {
                LeanTween.pauseAll();
            }
        }

        public void ResumeTime(string timetag)
        {
            // Input is enabled again on every call, whichever tags still hold Animators.
            if (InputSystem != null)
            {
                InputSystem.enabled = true;
            }

            // Candidates are collected first because the dictionary cannot be changed while it is
            // being enumerated.
            List<Animator> restart = new List<Animator>();
            foreach (var item in _currentStops)
            {
                if (item.Value.Contains(timetag))
                {
                    item.Value.Remove(timetag);
                    if (item.Value.Count == 0)
                    {
                        restart.Add(item.Key);
                    }
                }
            }
            while (restart.Count > 0)
            {
                _currentStops.Remove(restart.ElementAt(0));
                restart.ElementAt(0).enabled = true;
                restart.RemoveAt(0);
            }

            if (this.PauseTweens)
            {
                LeanTween.resumeAll();
            }
        }
    }
}
