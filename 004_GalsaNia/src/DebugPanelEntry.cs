using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The debug panel entry.
/// </summary>
public class DebugPanelEntry : MonoBehaviour
{
    /// <summary>
    /// Gets or sets the request label.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Text RequestLabel;

    /// <summary>
    /// Gets or sets the time label.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    public Text TimeLabel;

    /// <summary>
    /// The id.
    /// </summary>
    private int id;

    /// <summary>
    /// On click.
    /// </summary>
    public void OnClick()
    {
        // Opens the details for the id stored by the last Setup; after Clear it is 0.
        DebugPanel.Instance.SetDetails(id);
    }

    /// <summary>
    /// Setup the entry.
    /// </summary>
    /// <param name="requestId">
    /// The request id.
    /// </param>
    public void Setup(int requestId)
    {
        this.id = requestId;
        // Reads from DoneRequests, so setup throws for an id not yet finished or already cleared.
        var dataset = DebugPanel.Instance.DoneRequests[requestId];

        string timesText = string.Format("{0}/{1}/{2} ms", dataset.WaitTimeSpan, dataset.SendTimeSpan, dataset.ParseTimeSpan);
        // Colour is based on ProcessTime, while the panel's details colour uses TotalRequestTime,
        // so they can differ.
        string colorTag = dataset.ProcessTime > 1000 ? "<color=red>" : 
            dataset.ProcessTime > 250 ? "<color=yellow>" : "<color=green>";
        TimeLabel.text = string.Format("{0}{1}{2}", colorTag, timesText, "</color>");
        RequestLabel.text = dataset.Id + ": " + dataset.Request;
    }

    /// <summary>
    /// Clears this entry.
    /// </summary>
    public void Clear()
    {
        TimeLabel.text = string.Empty;
        RequestLabel.text = string.Empty;
        this.id = 0;
    }
}
