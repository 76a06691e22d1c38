/*
 * Wraps the remote "templates" service. The getTemplates call object carries the completion event,
 * and GetTemplates packs a request list into a web message and queues it on the remote services.
 */
using System.Collections.Generic;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Templates
{
    public class TemplateService: BaseService
    {
        public UpJsonCall<TemplateRequestResult> 
            getTemplates;

        public  TemplateService(IRemoteServices remoting)
            : base(remoting, "templates")
        {
            this.getTemplates = new UpJsonCall<TemplateRequestResult>(this, "getTemplates");
        }

        public void GetTemplates(List<ITemplateRequest> requests)
        {
            WebMessage message = base.RemoteServices.CreateMessage();
            // The whole request list is handed over as the message payload.
            this.getTemplates.PrepareMessage(message,requests as object);
            base.RemoteServices.QueueMessage(this.getTemplates, message);  
        }
    }
}
