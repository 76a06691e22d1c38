/*
 * Collects template requesters and, on initialisation, gets one request from each. Each request
 * first tries its cache, and the rest are sent in a single batch through TemplateService. Loading
 * start and progress are published on the message bus. Requesters must register before
 * InitializeSelf, because the request list is built only once there. The completion handler then
 * hands results back in request order.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Quatatia.Modules.Test;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Loading;

namespace GalsaNia.Quatatia.Modules.Templates
{
    public class TemplateManager: InitializableService, ITemplateManager
    {
        /// <summary>
        /// A HashSet, so registering the same provider twice adds it only once.
        /// </summary>
        private HashSet<ITemplateRequester> _templateProvider;
        private TemplateService _service;
        private List<ITemplateRequest> _requests;

        public 
            TemplateManager( IMessageBus messageBus, TemplateService service)
            : base(messageBus)
        {
            _templateProvider = new HashSet<ITemplateRequester>();
            _service = service;

            LoadingMonitor.RegisterGeneralLoadingObject();
        }
            
        public override int  PriorityNum
        {
            get
            {
                return -1;
            }
        }

        public void RegisterTemplateProvider(ITemplateRequester provider)
        {
            Logger.Log("[TEMPLATES]Registered templateprovider:" + provider.GetType ());
            _templateProvider.Add(provider);
        }

        protected override void InitializeSelf()
        {
            _service.getTemplates.OnComplete += getTemplates_onComplete;

            _requests = new List<ITemplateRequest>();

            // Announces one unit of template loading per registered provider.
            _bus.Publish(new LoadingStartEvent(this, LoadingType.Templates, _templateProvider.Count));

            foreach (ITemplateRequester item in _templateProvider)
            {
                ITemplateRequest request = item.GetRequest();
                // Must run before LoadedFromCache is read on the next lines, since that flag only
                // reflects what this call filled in.
                request.TryLoadFromCache();
                _requests.Add(request);

                if (request.LoadedFromCache)
                {
                    _bus.Publish(new LoadingProgressEvent(this, LoadingType.Templates, 1f));

                    // pre-mark initial load as progressed
                    _bus.Publish(new LoadingProgressEvent(this, LoadingType.SpecialInitialLoad, 1f/_templateProvider.Count));
                }
            }

            // With no providers, no backend call will arrive, so initialisation is marked complete
            // here.
            if (_requests.Count > 0)
            {
                // us only tempaltes we didn't get from cache
                var realRequests = _requests.Where(each => !each.LoadedFromCache).ToList();
                // This is sent even when every request came from cache, as an empty list. In that
                // case initialisation still completes only in the completion callback.
                _service.GetTemplates(realRequests);
            }
            else
            {
                IsInitializedSelf = true;
            }
        }

        protected override void DeInitializeSelf()
        {
            // Unhooks the handler attached in InitializeSelf so a later completion is no longer
            // processed.
            _service.getTemplates.OnComplete -= getTemplates_onComplete;
        }

        private void getTemplates_onComplete(TemplateRequestResult obj)
        {
            // Set before results are processed, so the service counts as initialised even while
            // handlers are still running.
            IsInitializedSelf = true;

            int index = 0;
            // Results in obj line up only with the non-cached requests, in order. For example,
            // with [cached, remote, remote], obj[0] goes to the second request and obj[1] to the
            // third.
            for(int i = 0; i<_requests.Count; i++)
            {
                ITemplateRequest request = _requests[i];
                if (request.LoadedFromCache)
                {
                    // cached requests process their cached result
                    request.ProcessResult(null);
                }
                else
                {
                    request.ProcessResult(obj[index]);
                    _bus.Publish(new LoadingProgressEvent(this, LoadingType.Templates, 1f));

                    // post-mark initial load as progressed
                    _bus.Publish(new LoadingProgressEvent(this, LoadingType.SpecialInitialLoad, 1f/_templateProvider.Count));
                    ++index;
                }
            }
        }
    }
}
