/*
 * One typed template request. It names the remote service and method, can pre-fill itself from a
 * local cache table, and delivers a result to the handler in ProcessResult. That result is either
 * the cached object or the deserialised backend JSON, together with a flag saying which. Fresh
 * backend results are stored back into the cache table when caching is on and a table was given.
 */
using System;
using GalsaNia.Core.WebServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Utils;

namespace GalsaNia.Quatatia.Modules.Templates
{
	public class TemplateRequest<T> :ITemplateRequest where T: class
    {
        private SetTemplate<T> _resultHandler;
        private T _cachedResult;
        private string _service;
        private string _method;
        private DBCache.Table _cacheField;

        public TemplateRequest(SetTemplate<T> resultHandler, string service, string method, DBCache.Table field = DBCache.Table.DontCache)
        {
            _resultHandler = resultHandler;
            _service = service;
            _method = method;
            _cacheField = field;
        }

        public string Service
        {
            get
                {
                return _service;
            }
        }

        public string Method
        {
            get
            {
                return _method;
            }
        }

        /// <summary>
        /// Derived from the cached object, so with DontCache this stays false and the request
        /// always goes to the backend.
        /// </summary>
        public bool LoadedFromCache
        {
            get
            {
                return _cachedResult != null;
            }
        }

        public void ProcessResult(JToken result)
        {
            // For cached requests the JToken argument is ignored; the manager passes null here.
            if (_cachedResult != null)
            {
                Logger.Log("loaded from cache: " + _cacheField);
                _resultHandler(_cachedResult,true);
            }
            else
            {
                Logger.Log("loaded from backend: " + _cacheField);
                var converter = RemoteServices.Converter;
                // On this path result must be non-null, because it is serialised back to JSON text
                // and deserialised as T.
                T resultData = converter.DeserializeObject<T>(result.ToString(Formatting.None));
                _resultHandler(resultData,false);

                // Only backend results are written to the cache; cached results are not
                // re-inserted.
                if (DBCache.Instance.CachingEnabled() && _cacheField != DBCache.Table.DontCache) 
                {
                    DBCache.Instance.Insert(_cacheField, resultData);
                }
            }
        }
        
        public void TryLoadFromCache()
        {
            if (_cacheField != DBCache.Table.DontCache)
            {
                // Only a result assigned by the time UseCache returns is seen by the manager,
                // which checks LoadedFromCache right after this call.
                DBCache.Instance.UseCache<T>((result,useCache)=>
                {    
                    _cachedResult = result;
                },
                _cacheField);
            }
        }
    }
}
