/*
 * Bus message carrying a WebRequest as Send begins, before the download starts.
 */
using GalsaNia.Core.Messages;

internal class WebRequestStartedMessage : MessageBase {
    public WebRequestStartedMessage(object sender, WebRequest webRequest) : base(sender) {
        WebRequest = webRequest;
    }

    public WebRequest WebRequest { get; private set; }
}
