/*
 * Bus message carrying a WebRequest once its Result, Error and headers are set.
 */
using GalsaNia.Core.Messages;

public class WebRequestFinishedMessage : MessageBase {
    public WebRequestFinishedMessage(object sender, WebRequest webRequest) : base(sender) {
        WebRequest = webRequest;
    }

    public WebRequest WebRequest { get; private set; }
}
