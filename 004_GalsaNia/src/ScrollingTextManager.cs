/*
 * Queues scrolling-message requests per cell as they arrive on the message bus. Update spawns at
 * most one text per cell every PauseTime seconds, parented under this transform. A park switch
 * shows or hides texts in three ways: it changes the alpha of existing texts, sets the CanvasGroup
 * alpha, and sets a flag that later spawns follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park.Messages;

public class ScrollingTextManager : MonoBehaviour
{
    private const float PauseTime = 0.5f;
    public RectTransform RootCanvasRect;
    public GameObject TextPrefab;
    private IMessageBus _messageBus;
    /// <summary>
    /// Time of the last spawn per cell. Entries are kept after a cell's queue is removed, so the
    /// pause still applies to new messages for that cell.
    /// </summary>
    private Dictionary<Cell, float> _times;
    private Dictionary<Cell, Queue<ShowScrollingMessageMessage>> _queues;
    private bool _hideSpawnedTexts;

    public void Awake()
    {
        _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
        _messageBus.Subscribe<ShowScrollingMessageMessage>(OnShowScrollingMessage);
        _messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);

        _times = new Dictionary<Cell, float>();
        _queues = new Dictionary<Cell, Queue<ShowScrollingMessageMessage>>();
    }

    public void Update()
    {
        var tick = Time.time;
        if (_queues.Count > 0)
        {
            // The keys are copied first because empty queues are removed inside the loop.
            foreach (var key in _queues.Keys.ToArray())
            {
                if (_queues[key].Count == 0)
                {
                    _queues.Remove(key);
                    continue;
                }

                if (!_times.ContainsKey(key))
                {
                    // With float.MinValue the first message for a cell spawns at once, since
                    // MinValue plus 0.5 stays below any time.
                    _times[key] = float.MinValue;
                }
                // A cell that spawned at 10.0 waits until the time reaches 10.5; at 10.3 it is
                // skipped.
                if (_times[key] + PauseTime > tick)
                {
                    continue;
                }

                // At most one message per cell is spawned each frame.
                SpawnMessage(_queues[key].Dequeue());
                _times[key] = tick;
            }
        }
    }

    private void OnParkSwitched(ParkSwitchedMessage m)
    {
        // Texts already spawned are changed here; later spawns follow _hideSpawnedTexts and the group alpha.
        SetAlpha(m.IsOwn ? 1.0f : 0.0f);
        SetGroupAlpha(m.IsOwn ? 1.0f : 0.0f);
        _hideSpawnedTexts = !m.IsOwn;
    }

    private void SetGroupAlpha(float alpha)
    {
        // A CanvasGroup is added on first use when none exists.
        var group = GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = gameObject.AddComponent<CanvasGroup>();
        }
        group.alpha = alpha;
    }
    private void OnShowScrollingMessage(ShowScrollingMessageMessage obj)
    {
        EnqueueMessage(obj);
    }

    private void EnqueueMessage(ShowScrollingMessageMessage message)
    {
        if (!_queues.ContainsKey(message.State.Cell))
        {
            _queues.Add(message.State.Cell, new Queue<ShowScrollingMessageMessage>());
        }
        _queues[message.State.Cell].Enqueue(message);
    }

    private void SpawnMessage(ShowScrollingMessageMessage obj)
    {
        var instance = Instantiate(TextPrefab);
        instance.transform.SetParent(transform, false);
        // The prefab must carry a ScrollingTextBehavior, and the message must be usable as the
        // data for its Init.
        instance.GetComponent<ScrollingTextBehavior>().Init(obj, RootCanvasRect);
        if(_hideSpawnedTexts)
        {
            var oldColor = instance.GetComponent<UnityEngine.UI.Text>().color;
            // Only the spawn colour is set; the behaviour rewrites the label colour every frame,
            // so the parent's group alpha keeps the text hidden.
            instance.GetComponent<UnityEngine.UI.Text>().color = new Color(oldColor.r, oldColor.g, oldColor.b, 0);
        }
    }

    private void SetAlpha(float alpha)
    {
        // By default GetComponentsInChildren skips inactive objects, so only active texts change
        // here.
        var texts = this.GetComponentsInChildren<UnityEngine.UI.Text>();
        foreach(var item in texts)
        {
            var oldColor = item.color;
            item.color = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
        }
    }
}
