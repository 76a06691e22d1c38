using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The debug panel.
/// </summary>
public class DebugPanel : MonoBehaviour
{
    /// <summary>
    /// The split length for the request details.
    /// </summary>
    private const int DetailSplitLenght = 5000;

    /// <summary>
    /// The stopwatch.
    /// </summary>
    private static readonly System.Diagnostics.Stopwatch Stopwatch;

    /// <summary>
    /// Gets or sets the background.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public GameObject Background;

    /// <summary>
    /// Gets or sets the detail prefab.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public GameObject DetailPrefab;

    /// <summary>
    /// Gets or sets the detail table.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public LayoutGroup DetailTable;

    /// <summary>
    /// Gets or sets the debugger label.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Text FpsCounterLabel;

    /// <summary>
    /// Gets or sets the debugger label.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Text RequestQueueLabel;

    /// <summary>
    /// Gets or sets the debugger label.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Text AverageRequestTimeLabel;

    /// <summary>
    /// The average request time.
    /// </summary>
    private float averageRequestTime;

    /// <summary>
    /// Gets or sets the request grid.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public LayoutGroup RequestGrid;

    /// <summary>
    /// The grid model configuration.
    /// </summary>
    public PagedListConfig EntryListConfig;

    /// <summary>
    /// The grid model provider.
    /// </summary>
    private PagedListProvider<int, DebugPanelEntry> _entryListProvider;

    /// <summary>
    /// The smoothed frame delta time.
    /// </summary>
    private float deltaTime;

    /// <summary>
    /// The detail transforms.
    /// </summary>
    private List<Transform> detailTransforms;

    /// <summary>
    /// The initial offset.
    /// </summary>
    private Vector2 initOffset;

    /// <summary>
    /// The initial position of the grid.
    /// </summary>
    private Vector3 initPosition;

    /// <summary>
    /// The pending requests.
    /// </summary>
    private Dictionary<int, DebugPanelDataset> PendingRequests;

    /// <summary>
    /// The id of the last created request.
    /// </summary>
    private int lastCreatedRequestId;

    /// <summary>
    /// Initializes static members of the <see cref="DebugPanel"/> class.
    /// </summary>
    static DebugPanel()
    {
        // Started once per type, so every timestamp the panel records shares one monotonic
        // millisecond base.
        Stopwatch = new System.Diagnostics.Stopwatch();
        Stopwatch.Start();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugPanel"/> class.
    /// </summary>
    public DebugPanel()
    {
        // Done requests stay in PendingRequests too; the pending count in Update depends on that
        // overlap.
        PendingRequests = new Dictionary<int, DebugPanelDataset>();
        DoneRequests = new Dictionary<int, DebugPanelDataset>();
        detailTransforms = new List<Transform>();
    }

    /// <summary>
    /// Gets the entry list provider.
    /// </summary>
    /// <value>
    /// The entry list provider.
    /// </value>
    private PagedListProvider<int, DebugPanelEntry> EntryListProvider
    {
        get
        {
            if (_entryListProvider == null)
            {
                // Created lazily because EntryListConfig is an inspector field and cannot be read
                // in the constructor.
                _entryListProvider = new PagedListProvider<int, DebugPanelEntry>(EntryListConfig) 
                { 
                    UpdateDelegate = UpdateDebugEntry,
                    ResetDelegate = ResetDebugEntry
                };
            }

            return _entryListProvider;
        }
    }
    
    /// <summary>
    /// Gets or sets the last response.
    /// </summary>
    public string LastResponse { get; set; }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    public static DebugPanel Instance { get; private set; }

    /// <summary>
    /// Gets the done requests.
    /// </summary>
    public Dictionary<int, DebugPanelDataset> DoneRequests { get; private set; }

    /// <summary>
    /// Create a debug entry.
    /// </summary>
    /// <param name="id">
    /// The request id.
    /// </param>
    /// <param name="request">
    /// The request.
    /// </param>
    public void RequestCreated(int id, string request)
    {
        // Dictionary.Add throws when the same id is created twice before being cleared.
        PendingRequests.Add(id, new DebugPanelDataset(id, request, Stopwatch.ElapsedMilliseconds));
        // Points at the most recently created request, even though it is not finished yet.
        lastCreatedRequestId = id;
    }

    /// <summary>
    /// Request sent.
    /// </summary>
    /// <param name="id">
    /// The request id.
    /// </param>
    public void RequestSent(int id)
    {
        // Throws KeyNotFoundException if RequestCreated was not called first for this id.
        PendingRequests[id].Senttime = Stopwatch.ElapsedMilliseconds;
    }

    /// <summary>
    /// Request responded.
    /// </summary>
    /// <param name="id">
    /// The request id.
    /// </param>
    /// <param name="response">
    /// The response.
    /// </param>
    public void RequestResponded(int id,  string response)
    {
        var dataset = PendingRequests[id];
        dataset.ResposeTime = Stopwatch.ElapsedMilliseconds;
        dataset.Response = response;
    }

    /// <summary>
    /// Parsing started.
    /// </summary>
    /// <param name="id">
    /// The request id.
    /// </param>
    public void ParsingStarted(int id)
    {
        PendingRequests[id].ParseStartTime = Stopwatch.ElapsedMilliseconds;
    }

    /// <summary>
    /// Parsing ended.
    /// </summary>
    /// <param name="id">
    /// The request id.
    /// </param>
    public void ParsingEnded(int id)
    {
        var dataset = PendingRequests[id];
        dataset.ParseEndTime = Stopwatch.ElapsedMilliseconds;
        // The dataset is copied by reference into DoneRequests and not removed from
        // PendingRequests.
        DoneRequests[id] = dataset;
        CalculateAverageRequestTime();
        // SetEntry ignores its id and refreshes the whole list, keeping new entries at their
        // current position.
        SetEntry(id);
    }

    /// <summary>
    /// Clears the debug panel.
    /// </summary>
    public void OnClear()
    {
        // Entries are cleared before the average is recomputed, so the label resets to 0.
        ClearEntries();
        ClearDetails();
        CalculateAverageRequestTime();
    }

    /// <summary>
    /// Calculates the average request time.
    /// </summary>
    private void CalculateAverageRequestTime()
    {
        averageRequestTime = 0;
        var keys = new List<int>(DoneRequests.Keys);

        for (var i = 0; i < keys.Count; i++)
        {
            averageRequestTime += DoneRequests[keys[i]].TotalRequestTime;
        }

        // Dividing only when keys exist avoids a zero divide on an empty set.
        averageRequestTime = keys.Count > 0 ? averageRequestTime / keys.Count : 0;

        string labelString;
        // Thresholds: above 1000 ms red, above 250 ms yellow, otherwise green. SetDetails uses the
        // same bands.
        if (averageRequestTime > 1000)
        {
            labelString = "<color=red>" + "Average Request Time: " + averageRequestTime.ToString("f3") + " ms</color>";
        }
        else if (averageRequestTime > 250)
        {
            labelString = "<color=yellow>" + "Average Request Time: " + averageRequestTime.ToString("f3") + " ms</color>";
        }
        else
        {
            labelString = "<color=green>" + "Average Request Time: " + averageRequestTime.ToString("f3") + " ms</color>";
        }

        AverageRequestTimeLabel.text = labelString;
    }

    /// <summary>
    /// Sets the details label.
    /// </summary>
    /// <param name="id">
    /// The id.
    /// </param>
    public void SetDetails(int id)
    {
        ClearDetails();

        var detail = string.Empty;
        detail += "RequestId: " + id;
        detail += "\n";

        // Only completed requests can be shown; an id still pending throws here.
        var dataset = DoneRequests[id];

        var timeString = string.Format("{0} / {1} / {2} ms", dataset.WaitTimeSpan, dataset.SendTimeSpan, dataset.ParseTimeSpan);

        if (dataset.TotalRequestTime > 1000)
        {
            timeString = "<color=red>" + timeString;
        }
        else if (dataset.TotalRequestTime > 250)
        {
            timeString = "<color=yellow>" + timeString;
        }
        else
        {
            timeString = "<color=green>" + timeString;
        }

        detail += "ExecutionTime: " + timeString + "</color>";
        detail += "\n\n\n-----------------------------------------\n\n";
        detail += "Request: " + "\n\n";
        detail += dataset.Request;
        detail += "\n\n\n-----------------------------------------\n\n";
        detail += "Response: " + "\n\n";
        // Parses the response JSON and concatenates the resulting object's text form, which throws
        // on invalid JSON.
        detail += Newtonsoft.Json.JsonConvert.DeserializeObject(dataset.Response);
        detail += "\n\n";
        
        var details = new List<string>();

        var i = 0;
        // The text is split into chunks of DetailSplitLenght characters, each in its own panel,
        // with at most four chunks plus a "[...]" marker.
        while (detail.Length > i * DetailSplitLenght)
        {
            details.Add(detail.Substring(i * DetailSplitLenght, (i * DetailSplitLenght) + DetailSplitLenght < detail.Length ? DetailSplitLenght : detail.Length - i * DetailSplitLenght - 1));
            i++;

            if (i > 3)
            {
                details.Add("[...]");
                // i is bumped once more so the loop below also instantiates the "[...]" panel.
                i++;
                break;
            }
        }
        
        // Uses i, the chunk count, so every added string gets its own prefab.
        for (var i2 = 0; i2 < i; i2++)
        {
            var panel = Instantiate(DetailPrefab);
            panel.GetComponentInChildren<Text>().text = "<color=black>" + details[i2] + "</color>";
            panel.transform.SetParent(DetailTable.transform, false);
            detailTransforms.Add(panel.transform);
        }
    }

    /// <summary>
    /// Gets the last request.
    /// </summary>
    /// <returns>
    /// The <see cref="DebugPanelDataset"/>.
    /// </returns>
    public DebugPanelDataset GetLastRequest()
    {
        // Returns a zero placeholder when the latest request was already cleared.
        return PendingRequests.ContainsKey(lastCreatedRequestId) ? PendingRequests[lastCreatedRequestId] : new DebugPanelDataset(0, string.Empty, 0);
    }
    
    /// <summary>
    /// Toggles the panel active.
    /// </summary>
    public void ToggleActive()
    {
        Background.SetActive(!Background.activeInHierarchy);

        if (Background.activeInHierarchy)
        {
            // Rebuilt on show and jumped to the last page so the newest requests are visible.
            EntryListProvider.UpdateData(DoneRequests.Keys, false);
            EntryListProvider.JumpToPage(EntryListProvider.PageCount - 1);
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The last panel to wake becomes the singleton used by DebugPanelEntry.
        Instance = this;

        if (Debug.isDebugBuild)
        {
        }
    }

    /// <summary>
    /// Clears the details.
    /// </summary>
    private void ClearDetails()
    {
        for (var i = 0; i < detailTransforms.Count; i++)
        {
            Destroy(detailTransforms[i].gameObject);
        }

        detailTransforms.Clear();
    }

    /// <summary>
    /// Clears the entries.
    /// </summary>
    private void ClearEntries()
    {
        // Completed ids are removed from both maps; requests still in flight remain pending.
        foreach (var entry in DoneRequests.Keys)
        {
            PendingRequests.Remove(entry);
        }

        DoneRequests.Clear();
        EntryListProvider.UpdateData(DoneRequests.Keys, false);
    }

    /// <summary>
    /// Sets the entry.
    /// </summary>
    /// <param name="id">
    /// The id.
    /// </param>
    private void SetEntry(int id)
    {
        EntryListProvider.UpdateData(DoneRequests.Keys, true);
    }

    /// <summary>
    /// This function is called when the behaviour becomes enabled or active.
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    private void Update()
    {
        if (Background.activeInHierarchy)
        {
            // Exponential moving average with factor 0.1, so the FPS reading smooths out single
            // frame spikes.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            var fps = Mathf.RoundToInt(1.0f / deltaTime);

            // Colours are relative to targetFrameRate; when that is -1 (unlimited), every positive
            // fps reads green.
            if (fps > Application.targetFrameRate * 0.75f)
            {
                FpsCounterLabel.text = "<color=green>" + "FPS: " + fps + "</color>";
            }
            else if (fps > Application.targetFrameRate * 0.5f)
            {
                FpsCounterLabel.text = "<color=yellow>" + "FPS: " + fps + "</color>";
            }
            else
            {
                FpsCounterLabel.text = "<color=red>" + "FPS: " + fps + "</color>";
            }

            // Valid only because done requests remain in PendingRequests, so the difference counts
            // unfinished requests.
            var pendingCount = PendingRequests.Count - DoneRequests.Count;
            if (pendingCount < 2)
            {
                RequestQueueLabel.text = "<color=green>" + "Pending Requests: " + pendingCount + "</color>";
            }
            else if (pendingCount < 5)
            {
                RequestQueueLabel.text = "<color=yellow>" + "Pending Requests: " + pendingCount + "</color>";
            }
            else
            {
                RequestQueueLabel.text = "<color=red>" + "Pending Requests: " + pendingCount + "</color>";
            }
        }
    }

    /// <summary>
    /// Updates the debug entry.
    /// </summary>
    /// <param name="vm">
    /// The model.
    /// </param>
    /// <param name="data">
    /// The data.
    /// </param>
    private void UpdateDebugEntry(DebugPanelEntry vm, int data)
    {
        vm.Setup(data);
    }

    /// <summary>
    /// Resets the debug entry.
    /// </summary>
    /// <param name="vm">
    /// The model.
    /// </param>
    private void ResetDebugEntry(DebugPanelEntry vm)
    {
        vm.Clear();
    }
}
