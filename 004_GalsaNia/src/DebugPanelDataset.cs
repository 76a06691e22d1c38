/// <summary>
/// The debug panel dataset.
/// </summary>
public class DebugPanelDataset
{
    /// <summary>
    /// The init time.
    /// </summary>
    private readonly long initTime;

    /// <summary>
    /// The response.
    /// </summary>
    private string response;

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugPanelDataset"/> class.
    /// </summary>
    /// <param name="id">
    /// The request id.
    /// </param>
    /// <param name="request">
    /// The request string.
    /// </param>
    /// <param name="initTime">
    /// The start time.
    /// </param>
    public DebugPanelDataset(int id, string request, long initTime)
    {
        // initTime is the stopwatch value at creation; all durations below are offsets from the
        // same clock.
        this.Id = id;
        this.Request = request;
        this.initTime = initTime;
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    public int Id { get; private set; }

    /// <summary>
    /// Gets the request.
    /// </summary>
    public string Request { get; private set; }

    /// <summary>
    /// Gets or sets the response.
    /// </summary>
    public string Response { get; set; }

    /// <summary>
    /// Gets or sets the respose time.
    /// </summary>
    public long ResposeTime { get; set; }

    /// <summary>
    /// Gets or sets the time the request was sent at.
    /// </summary>
    public long Senttime { get; set; }

    /// <summary>
    /// Gets or sets the time the parse was started.
    /// </summary>
    public long ParseStartTime { get; set; }

    /// <summary>
    /// Gets or sets the time the parse was ended.
    /// </summary>
    public long ParseEndTime { get; set; }

    /// <summary>
    /// Gets the total request time.
    /// </summary>
    public long TotalRequestTime
    {
        // Creation to parse end; negative until ParseEndTime has been set.
        get
        {
            return ParseEndTime - initTime;
        }
    }

    /// <summary>
    /// Gets the process time.
    /// </summary>
    public long ProcessTime
    {
        // Sent to parse end, so queue wait before sending is excluded.
        get
        {
            return ParseEndTime - Senttime;
        }
    }

    /// <summary>
    /// Gets the wait timespan.
    /// </summary>
    public long WaitTimeSpan
    {
        // Time spent queued between creation and sending.
        get
        {
            return Senttime - initTime;
        }
    }

    /// <summary>
    /// Gets the send timespan.
    /// </summary>
    public long SendTimeSpan
    {
        // Network round trip, from sending until the response arrived.
        get
        {
            return ResposeTime - Senttime;
        }
    }

    /// <summary>
    /// Gets the parse timespan.
    /// </summary>
    public long ParseTimeSpan
    {
        // Time spent parsing the response.
        get
        {
            return ParseEndTime - ParseStartTime;
        }
    }
}
