/*
 * Flashes a centred "sending batch" line each time the lazy batch of the IBatchManager service
 * executes. A coroutine waits for ServiceLocator before subscribing. Each execution appends a line
 * and starts a two-second timer that removes one line. OnGUI joins the remaining lines into one
 * label, so the lines shown match the executions of the last two seconds. OnDestroy unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

class ExtendedDebugInfo : MonoBehaviour
{
    private Coroutine _batchSendFadeRoutine;
    private IBatchManager _batchManager;
    List<string> batchSend = new List<string>();
    // Use this for initialization
    public void Awake()
    {
        // Subscription is deferred to LoadingRoutine because ServiceLocator may still be null at
        // Awake.
        StartCoroutine(LoadingRoutine());
    }
    /// <summary>
    /// Send methode for Batch Components. Adds Message to HUD.
    /// </summary>
    /// <param name="batch"></param>
    /// <param name="serverCallOutpit"></param>
    private void OnBatchExecuted(ExecutionBatch batch, List<Dictionary<string, object>> serverCallOutpit)
    {
        batchSend.Add("sending batch");
        _batchSendFadeRoutine = StartCoroutine(BatchSendFadeRoutine());
    }

    private IEnumerator BatchSendFadeRoutine()
    {
        // All lines are identical, so removing index 0 rather than this call's own line still
        // leaves one line per batch under two seconds old.
        yield return new WaitForSeconds(2f);
        if (batchSend.Count > 0)
        {
            batchSend.RemoveAt(0);
        }
    }

    private IEnumerator LoadingRoutine()
    {
        while (ServiceLocator.Instance == null)
            yield return null;

        IBatchManager batchManager = ServiceLocator.Instance.GetService<IBatchManager>();
        batchManager.LazyBatch.ExecutionDelegate += OnBatchExecuted;
        _batchManager = batchManager;
    }

    private void OnDestroy()
    {
        // Null when destroyed before LoadingRoutine subscribed, leaving nothing to detach.
        if (_batchManager != null)
        {
            _batchManager.LazyBatch.ExecutionDelegate -= OnBatchExecuted;
            _batchManager = null;
        }
    }

    public void Update()
    {
    }

    private void OnGUI()
    {
        print();
    }

    private void print()
    {
        // Default settings
        int sWidth = Screen.width;
        int sHeight = Screen.height;
        var txtstyle = new GUIStyle();
        var rect = new Rect(0, 0, sWidth, sHeight);
        txtstyle.alignment = TextAnchor.MiddleLeft;
        txtstyle.fontSize = sHeight * 2 / 100; // 2%
        txtstyle.normal.textColor = new Color(1, 1, 1, 1);

        if (batchSend.Count > 0)
        {
           
            string send = string.Empty;
            foreach (var line in batchSend)
            {
                send += line + "\n";
            }
            txtstyle.alignment = TextAnchor.MiddleCenter;
            txtstyle.normal.textColor = new Color(1, 1, 1, 0.8f);
            GUI.Label(rect,send , txtstyle);
        }
      
    }
}
