/*
 * Shows loading progress bars driven by message-bus events. A LoadingStartEvent adds a loading
 * type to an ordered queue and a progress record, a LoadingProgressEvent advances that record, and
 * the DrawProgress coroutine attaches a bar to each drawn record and refreshes it every frame
 * until the queue empties. The monitor's type decides which loading types it accepts: the
 * single-bar kind tracks only the two special types and removes finished ones shortly after
 * completion, while the other kinds track the rest and, in fade mode, fade out completed bars
 * beyond MaxBarsShowing. HideLoadingScreenMessage clears everything at once.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Loading.Scripts
{
    public class LoadingMonitor : MonoBehaviour
    {
        /// <summary>
        /// Per-type progress record: Max and Current accumulate from events, and Update copies them
        /// and the label text onto the attached bar, if one is attached.
        /// </summary>
        class LoadingProgress
        {
            public LoadingProgress(LoadingType ltype, float max)
            {
                Max = max;
                this.LoadingType = ltype;
            }

            public float Max { get; set; }
            public float Current { get; set; }

            public ProgressBar ProgressBar { get; set; }
            public string Info { get; set; }
            public LoadingType LoadingType { get; private set; }

            /// <summary>
            /// The two special types show no text; any other type shows its enum name, followed by
            /// Info in parentheses when Info is not empty, so Info "3/5" is shown as the name then
            /// (3/5).
            /// </summary>
            public string GetLoadingText()
            {
                if(LoadingType == LoadingType.SpecialInitialLoad || LoadingType == LoadingType.SpecialParkSwitch)
                {
                    return string.Empty;
                }
                return LoadingType.ToString() + ((Info != null && Info != string.Empty) ? "(" + Info + ")" : string.Empty);
            }

            public void Update()
            {
                // Bars are attached lazily by DrawProgress, so a record can receive updates before
                // it has any bar.
                if(ProgressBar != null)
                {
                    ProgressBar.ShowCustomProgressText = true;
                    ProgressBar.CustomProgressText = GetLoadingText();
                    ProgressBar.CurrentAmount = Current;
                    ProgressBar.MaxAmount = Max;
                }
            }
        }

        /// <summary>
        /// Start order of active loading types; DrawProgress draws from its front and Update fades
        /// from its front, so it must hold the same keys as the lookup below.
        /// </summary>
        private List<LoadingType> _currentLoadingQueue = new List<LoadingType>();
        private Dictionary<LoadingType, LoadingProgress> _currentLoadingProgressLookup = new Dictionary<LoadingType, LoadingProgress>();
        /// <summary>
        /// Handle of the running DrawProgress coroutine, or null when none runs; OnLoadPartStarted
        /// checks it so that only one drawing loop exists.
        /// </summary>
        private Coroutine _drawingRoutine;

        public LayoutGroup Progresses;
        public GameObject ProgressBarPrefab;
        public LoadingMonitorType MonitorType;
        /// <summary>
        /// Used in fade mode only: the number of newest queued entries that stay visible even when
        /// complete.
        /// </summary>
        public int MaxBarsShowing;
        /// <summary>
        /// Calculated at application startup --> Creating all Services, Modules etc
        /// </summary>
        private static int _loadingObjectsCount;

        /// <summary>
        /// Set by the most recent Awake so the static RegisterGeneralLoadingObject can reach the
        /// live monitor.
        /// </summary>
        private static LoadingMonitor _instance = null;

        public void Awake()
        {
            _instance = this;

            var bus = ServiceLocator.Instance.GetService<IMessageBus>();
            bus.Subscribe<LoadingStartEvent>(OnLoadPartStarted);
            bus.Subscribe<LoadingProgressEvent>(OnLoadPartProgressed);
            bus.Subscribe<HideLoadingScreenMessage>(OnLoadingScreenHide);

            // Only the single-bar monitor tracks the initial load; its Max starts at the number of
            // objects registered so far and grows through RegisterGeneralLoadingObject.
            // Subscribing before publishing lets this monitor's own OnLoadPartStarted receive the
            // event.
            if (MonitorType == LoadingMonitorType.SingleBarOnlyGeneralLoading)
            {
                bus.Publish(new LoadingStartEvent(this, LoadingType.SpecialInitialLoad, _loadingObjectsCount));
            }
        }

        /// <summary>
        /// Used for progress visualization of generic Application startup
        /// </summary>
        public static void RegisterGeneralLoadingObject()
        {
            // Counted even while no monitor exists, so a monitor that wakes later starts the
            // initial load with the full count as Max.
            _loadingObjectsCount++;

            LoadingProgress progress;
            // Only Max is raised here; Current advances separately through LoadingProgressEvent
            // messages.
            if(_instance != null && _instance._currentLoadingProgressLookup.TryGetValue(LoadingType.SpecialInitialLoad, out progress)){
                progress.Max = _loadingObjectsCount;
                progress.Update();
            }
        }

        public void Update()
        {
            // Example: with five queued types and MaxBarsShowing 3, only indices 0 and 1 are
            // checked; completed ones there are faded out, and unfinished ones are checked again
            // on later frames.
            if (MonitorType == LoadingMonitorType.MultipleBarsWithFade && _currentLoadingQueue.Count > MaxBarsShowing)
            {
                List<LoadingType> toRemove = new List<LoadingType>();
                for (int i = 0; i < _currentLoadingQueue.Count - MaxBarsShowing; i++)
                {
                    var toRemoveCandidate = _currentLoadingProgressLookup[_currentLoadingQueue[i]];
                    // Only entries whose Current equals Max and that already have a bar are faded.
                    if (toRemoveCandidate.Current == toRemoveCandidate.Max && toRemoveCandidate.ProgressBar != null)
                    {
                        // The bar prefab must carry a BasicFadeAnimationComponent; the bar object
                        // itself is not destroyed here.
                        var faderComponent = toRemoveCandidate.ProgressBar.GetComponent<BasicFadeAnimationComponent>();
                        // toRemoveCandidate is declared inside the loop, so each callback captures
                        // its own record.
                        faderComponent.OnFadedOut = (x) => OnBarFadedOut(x, toRemoveCandidate);
                        faderComponent.ToggleAlpha();
                        toRemove.Add(toRemoveCandidate.LoadingType);
                    }
                }
                // Removal waits until after the loop so the queue indices used above stay valid
                // while iterating.
                foreach (var index in toRemove)
                {
                    _currentLoadingProgressLookup.Remove(index);
                    _currentLoadingQueue.Remove(index);
                }
            }
        }

        private void OnBarFadedOut(GameObject go, LoadingProgress progress)
        {
        }

        private void OnLoadingScreenHide(HideLoadingScreenMessage obj)
        {
            Hide();
        }

        /// <summary>
        /// Splits work between monitors: the two special types belong only to single-bar monitors,
        /// and every other type belongs only to the other monitor kinds.
        /// </summary>
        private bool LoadingTypeFitsMonitorType(LoadingType loadingType)
        {
            if(loadingType == LoadingType.SpecialParkSwitch || loadingType == LoadingType.SpecialInitialLoad)
            {
               return MonitorType == LoadingMonitorType.SingleBarOnlyGeneralLoading;
            }
            return MonitorType != LoadingMonitorType.SingleBarOnlyGeneralLoading;
        }

        private void OnLoadPartProgressed(LoadingProgressEvent obj)
        {
            if (!LoadingTypeFitsMonitorType(obj.LoadingType))
            {
                return;
            }
            LoadingProgress progress;
            // Progress for a type that was never started, or has already been removed, is dropped
            // without notice.
            if(_currentLoadingProgressLookup.TryGetValue(obj.LoadingType, out progress))
            {
                // MaxUpdate grows the total and Progress advances toward it. Example: with Max 10
                // and Current 9, one event with default values gives 10 of 10 and reaches the
                // completion branch.
                progress.Max += obj.MaxUpdate;
                progress.Current += obj.Progress;
                // Info is replaced, not appended, so an event without text clears the previous
                // text.
                progress.Info = obj.AdditionalInformation;
                progress.Update();
                if (progress.Current >= progress.Max)
                {
                    // Single-bar mode removes the finished type through LateRemove; fade mode
                    // keeps it so Update can fade it out once more than MaxBarsShowing types are
                    // queued.
                    switch (MonitorType)
                    {
                        case LoadingMonitorType.SingleBarOnlyGeneralLoading:
                            {
                                StartCoroutine(LateRemove(obj.LoadingType));
                                break;
                            }
                        case LoadingMonitorType.MultipleBarsWithFade:
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }
        private void OnLoadPartStarted(LoadingStartEvent obj)
        {
            if (!LoadingTypeFitsMonitorType(obj.LoadingType))
            {
                return;
            }
            // A second start for a queued type is ignored, so the existing Max and Current are
            // kept.
            if (_currentLoadingQueue.Contains(obj.LoadingType))
            {
                GalsaNia.Core.Utils.Logger.Log("Loading type started twice:" + obj.LoadingType, LogLevel.WARNING);
                return;
            }
            _currentLoadingQueue.Add(obj.LoadingType);
            _currentLoadingProgressLookup.Add(obj.LoadingType, new LoadingProgress(obj.LoadingType, obj.Max));

            // The drawing loop ends by itself once the queue empties, so a later start has to
            // launch it again.
            if (_drawingRoutine == null)
            {
                _drawingRoutine = StartCoroutine(DrawProgress());
            }
        }

        private IEnumerator DrawProgress()
        {
            // Runs once per frame while anything is queued; the container is reactivated whenever
            // it is found inactive.
            while (_currentLoadingQueue.Count > 0)
            {
                if(!Progresses.gameObject.activeSelf)
                {
                    Progresses.gameObject.SetActive(true);
                }
                // Single-bar mode draws only the oldest queued type; other modes draw every queued
                // type. Example: three queued types give one bar in single-bar mode and three
                // otherwise.
                int maxLoadingBars = Math.Min(MonitorType == LoadingMonitorType.SingleBarOnlyGeneralLoading ? 1 : _currentLoadingQueue.Count, _currentLoadingQueue.Count);
                for (int i = 0; i < maxLoadingBars; i++)
                {
                    var current = _currentLoadingQueue[i];

                    LoadingProgress progress;
                    if (_currentLoadingProgressLookup.TryGetValue(current, out progress))
                    {
                        if (progress.ProgressBar == null)
                        {
                            progress.ProgressBar = CreateNewProgressBar();
                        }

                        progress.Update();
                    }
                }
                yield return null;
            }
            // Clearing the handle lets OnLoadPartStarted start a fresh loop later.
            Progresses.gameObject.SetActive(false);
            _drawingRoutine = null;
        }

        private ProgressBar CreateNewProgressBar()
        {
            // The single-bar monitor reuses a ProgressBar already under the container and
            // instantiates the prefab only when none is found.
            if(MonitorType == LoadingMonitorType.SingleBarOnlyGeneralLoading)
            {
                var progress = Progresses.GetComponentInChildren<ProgressBar>();
                if(progress != null)
                {
                    return progress;
                }
            }
            var goInst = Instantiate(ProgressBarPrefab);
            // Passing false keeps the prefab's local transform values instead of its world
            // position when it is parented under the layout group.
            goInst.transform.SetParent(Progresses.transform, false);

            return goInst.GetComponent<ProgressBar>();
        }

        private IEnumerator LateRemove(LoadingType loadingType)
        {
            // Only the last queued type waits, because removing it empties the queue, which ends
            // DrawProgress and hides the container.
            if (_currentLoadingQueue.Count <= 1)
            {
                //Delay the remove a bit, so maybe loading scripts from other loading types can be attached in time
                yield return new WaitForSeconds(0.1f);
            }
            _currentLoadingQueue.Remove(loadingType);
            _currentLoadingProgressLookup.Remove(loadingType);
        }

        /// <summary>
        /// Drops all tracking at once; progress events for loads that were running are then ignored
        /// until those types are started again.
        /// </summary>
        private void Hide()
        {
            if (_drawingRoutine != null)
            {
                StopCoroutine(_drawingRoutine);
                _drawingRoutine = null;
            }

            _currentLoadingProgressLookup.Clear();
            _currentLoadingQueue.Clear();

            Progresses.gameObject.SetActive(false);
            Progresses.transform.DestroyChildren();
        }
    }
}
