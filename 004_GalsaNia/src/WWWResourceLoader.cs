/*
 * Downloads resource definitions with Unity's WWW from a configured CDN base URL, one at a time in
 * request order, and hands each result to the definition's type handler. LoadResource queues a
 * NotLoaded definition as Loading. Update moves queued items into the active list while fewer than
 * MaxLoading run, and starts their coroutines on this component. A failed item retries, then
 * reports to ErrorLogger. Configure must run before LoadResource, because each item builds its URL
 * when queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Helper;
using UnityEngine;

public class WWWResourceLoader : MonoBehaviour, IResourceLoader {

    /// <summary>
    /// With a limit of one, downloads run strictly one after another in FIFO order.
    /// </summary>
    private const int MaxLoading = 1;
    private readonly List<LoadingResource> _loading = new List<LoadingResource>();
    private readonly Queue<LoadingResource> _enqueued = new Queue<LoadingResource>();

    private string _baseUrl;

    public bool Loading {
        get { return _loading.Any(); }
    }
    public float Progress {
        get {
            // Idle reports 100; otherwise the average over active items on a 0–100 scale, e.g. one
            // item at WWW progress 0.4 gives 40.
            if (_loading.Count == 0) {
                return 100;
            }

            var result = 0f;
            for (var i = 0; i < _loading.Count; i++) {
                result += _loading[i].Progress;
            }
            result /= _loading.Count;

            return result;
        }
    }

    public string LoadingMessage {
        get {
            return _loading.Aggregate(string.Empty, (soFar, each) => soFar + each.Display + Environment.NewLine);
        }
    }

    public int ProcessCount { get { return _loading.Count; } }
    public int ResourceVersion { get; set; }

    public void LoadResource(ResourceDefinition def) {
        // Only NotLoaded definitions are queued; setting Loading here turns an immediate repeat
        // call into a no-op.
        if (def.state != ResourceState.NotLoaded) {
            return;
        }
        def.state = ResourceState.Loading;
        var loading = new LoadingResource(this, def, ResourceVersion);
        _enqueued.Enqueue(loading);
    }

    public void Configure(IConfig config) {
        _baseUrl = config.GetValue("cdn/baseurl");
        Logger.Log("[CDN:g]Baseurl set to " + _baseUrl, LogLevel.DEBUG);
    }

    public void Update() {
        while (_loading.Count < MaxLoading && _enqueued.Count > 0) {
            _loading.Add(_enqueued.Dequeue());
            _loading[_loading.Count - 1].Start();
        }
    }

    private class LoadingResource {
        private readonly WWWResourceLoader _loader;
        private readonly ResourceDefinition _resourceDefinition;
        private readonly int _version;
        private WWW _www;
        /// <summary>
        /// Nine retries after the first failure, ten attempts in all; once they are used up the
        /// post-decrement leaves −1, which Display shows as ERROR.
        /// </summary>
        private int _retryCount = 9;

        private string _url;
        private bool _isAssetBundle;

        public LoadingResource(WWWResourceLoader loader, ResourceDefinition resourceDefinition, int version) {
            _loader = loader;
            _resourceDefinition = resourceDefinition;
            _version = version;
            _isAssetBundle = _resourceDefinition.isAssetBundle;
            _resourceDefinition.state = ResourceState.Loading;
            _url = BuildUrl(_resourceDefinition);
        }

        public float Progress {
            get { return (_www == null ? 0 : _www.progress) * 100; }
        }

        public string Display { get { return _resourceDefinition.name + " " + (_retryCount < 0 ? "ERROR" : Progress.ToString("F2")); } }

        public void Start() {
            Logger.Log("[Loader:g]Starting " + _resourceDefinition.name, LogLevel.DEBUG);
            _loader.StartCoroutine(Load());
        }

        private IEnumerator Load() {
            // Outside the editor, asset bundles go through Unity's versioned cache; in the editor,
            // and for other data, a plain WWW always downloads.
            _www = _isAssetBundle && !Application.isEditor ? WWW.LoadFromCacheOrDownload(_url, _version) : new WWW(_url);

            while (!Caching.ready) {
                yield return null;
            }

            while (!_www.isDone) {
                yield return new WaitForSeconds(.1f);
            }

            if (_www.error != null) {
                Logger.Log("url not found: " + _url);
                _www.Dispose();
                _www = null;
                // On a retry the item keeps its slot in _loading and Start launches a fresh Load
                // coroutine; the definition is NotLoaded meanwhile.
                if (_retryCount-- > 0) {
                    _resourceDefinition.state = ResourceState.NotLoaded;
                    Start();
                } else {
                    ServiceLocator.Instance.GetService<ErrorLogger>().LogAssetLoadingError(_resourceDefinition.name);
                    _loader._loading.Remove(this);
                }
                yield break;
            }
            // Handler steps are yielded through this coroutine, so a handler spanning several
            // frames holds the slot until it finishes.
            if (_isAssetBundle) {
                foreach (var each in HandleResult(_www.assetBundle)) {
                    yield return each;
                }
            } else {
                foreach (var each in HandleResult(_www.bytes)) {
                    yield return each;
                }
            }

            _loader._loading.Remove(this);
            _www.Dispose();
            _www = null;
            // Bundles return to NotLoaded after handling, so a later LoadResource for the same
            // definition loads it again.
            if (_isAssetBundle) {
                _resourceDefinition.state = ResourceState.NotLoaded;
            }
            yield return null;
        }

        private IEnumerable HandleResult(object data) {
            _resourceDefinition.state = ResourceState.Loaded;

            var enumerator = _resourceDefinition.typeHandler.Handle(_resourceDefinition, data);
            while (enumerator.MoveNext()) {
                yield return enumerator.Current;
            }

            var bundle = data as AssetBundle;
            if (bundle != null) {
                bundle.Unload(false);
            }

            _loader._loading.Remove(this);
            yield return null;
        }

        private string BuildUrl(ResourceDefinition definition) {

            var postFix = definition.location;
            if (definition.isAssetBundle) {
                // Asset bundle locations are format strings whose {0} placeholder receives
                // "Android".
                postFix = string.Format(postFix, "Android");
            }
           

            return Path.Combine(_loader._baseUrl, postFix);
        }
    }
}
