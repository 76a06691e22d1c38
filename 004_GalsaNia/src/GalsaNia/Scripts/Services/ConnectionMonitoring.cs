/*
 * Estimates connection quality from how long outstanding web requests have been running. The
 * message-bus handlers only buffer started and finished requests. Update applies those buffers to
 * _runtimes, ages each request by the frame time and exposes the oldest age in milliseconds as
 * CurrentPing. Once a second a coroutine maps CurrentPing onto a ConnectionStrenght and hands it
 * to the optional Visualization.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Scripts.Services
{
    public class ConnectionMonitoring : MonoBehaviour
    {
        public AbstractConnectionVisualization Visualization;
        public bool ShowPing = false;

        public int CurrentPing { get; private set; }

        /// <summary>
        /// Upper millisecond bound for each strength; a ping must be strictly below a bound to earn
        /// that strength.
        /// </summary>
        public Dictionary<ConnectionStrenght, float> _msToStrengh = new Dictionary<ConnectionStrenght, float>()
        {
            { ConnectionStrenght.broken, 30000 },
            { ConnectionStrenght.low, 20000 },
            { ConnectionStrenght.mid, 15000},
            { ConnectionStrenght.high, 10000},
        };
        private Dictionary<WebRequest, float> _runtimes = new Dictionary<WebRequest, float>();
        private List<WebRequest> _toAdd = new List<WebRequest>();
        private List<WebRequest> _toRemove = new List<WebRequest>();

        public void Awake()
        {
            ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<WebRequestStartedMessage>(OnWebRequestStarted);
            ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<WebRequestFinishedMessage>(OnWebRequestFinished);
            StartCoroutine(UpdateGUI());
        }

        private void OnWebRequestFinished(WebRequestFinishedMessage obj)
        {
            _toRemove.Add(obj.WebRequest);
        }

        private void OnWebRequestStarted(WebRequestStartedMessage obj)
        {
            _toAdd.Add(obj.WebRequest);
        }

        public void Update()
        {
            // Adds run before removes, so a request that starts and finishes between two frames is
            // added and dropped in the same Update; a duplicate start is ignored.
            while (_toAdd.Count > 0) { if (!_runtimes.Keys.Contains(_toAdd.ElementAt(0))) { _runtimes.Add(_toAdd.ElementAt(0), 0.0f); } _toAdd.RemoveAt(0); }
            while (_toRemove.Count > 0) { _runtimes.Remove(_toRemove.ElementAt(0)); _toRemove.RemoveAt(0); }

            var highest = 0.0f;
            // Keys are copied because writing through the indexer while enumerating Keys would
            // invalidate the enumerator.
            List<WebRequest> requests = _runtimes.Keys.ToList();

            foreach (WebRequest request in requests)
            {
                _runtimes[request] += Time.deltaTime;
                if (_runtimes[request] > highest) { highest = _runtimes[request]; }
            }

            // With no request outstanding this is 0; an oldest age of 1.2 s gives 1200.
            CurrentPing = (int)(highest * 1000);
        }

        private IEnumerator UpdateGUI()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
                var currentStrenght = ConnectionStrenght.broken;
                // Picks the lowest bound still above CurrentPing, whatever the dictionary order.
                // 12000 ms gives mid (15000) and 5000 gives high. At 25000 or more it stays
                // broken, because no bound lies both above the ping and below 30000.
                foreach (var kvp in _msToStrengh)
                {
                    if (CurrentPing < kvp.Value && _msToStrengh[currentStrenght] > kvp.Value)
                    {
                        currentStrenght = kvp.Key;
                    }
                }
                UpdateVisualization(currentStrenght);

                yield return null;
            }
        }

        private void UpdateVisualization(ConnectionStrenght currentStrength)
        {
            if (Visualization != null)
            {
                // Toggling whenever activeSelf equals (strength is high) leaves the visualization
                // shown for every strength except high.
                if (Visualization.gameObject.activeSelf == (currentStrength == ConnectionStrenght.high))
                {
                    Visualization.gameObject.SetActive(!Visualization.gameObject.activeSelf);
                }

                if (Visualization.gameObject.activeSelf)
                {
                    Visualization.UpdateVisualization(currentStrength);
                }
            }
        }
    }
}
