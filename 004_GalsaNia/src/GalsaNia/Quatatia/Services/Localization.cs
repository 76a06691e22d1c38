/*
 * Keeps an in-memory table of translated strings and fills it either from parts saved in DBCache
 * or by downloading chunks of LOCA_CHUNK_SIZE entries from UtilService one after another.
 * InitializeSelf must run first: it hooks the web call events and creates the table, then
 * InitializeLocaLoading chooses between cache and server. Each server chunk is cached and merged,
 * and its size decides whether another chunk is requested. The last chunk triggers the same
 * completion sequence as the cache path. GetStringLazyInit queues property targets until loading
 * finishes, and GetString returns the key itself whenever no translation is at hand.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using System;
using System.Collections.Generic;
using System.Collections;
using GalsaNia.Quatatia.Modules.Loading;
using System.Linq;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using System.Linq.Expressions;
using System.Reflection;
using GalsaNia.Quatatia.Modules.Loading.Scripts;
using GalsaNia.Core.Application;


namespace GalsaNia.Quatatia.Services
{
    public class Localization : InitializableService, ILocalization
    {
        protected const int LOCA_CHUNK_SIZE = 1000;
        protected UtilService _utilService;

        /// <summary>
        /// Null until InitializeSelf and again after DeInitializeSelf.
        /// </summary>
        private Dictionary<string, string> _locaTable; //the actual localisation table
        /// <summary>
        /// Properties waiting for the table; filled by GetStringLazyInit before initialization and
        /// emptied when loading completes.
        /// </summary>
        private List<ITranslationPropertyReference> translationStack;

        /// <summary>
        /// Offset sent as the start of the next chunk request; after each chunk it is set to the
        /// running total of received entries.
        /// </summary>
        protected int _nextChunk;
        /// <summary>
        /// Entries received from the server since the last reset, not counting empty_count.
        /// </summary>
        private int _entries;

        public Localization(UtilService utilService, IMessageBus messageBus)
            : base(messageBus)
        {
            _utilService = utilService;
            translationStack = new List<ITranslationPropertyReference>();
            LoadingMonitor.RegisterGeneralLoadingObject();
        }

        public override int PriorityNum
        {
            get
            {
                return 0;
            }
        }

        #region needed methods from interface
        protected override void InitializeSelf()
        {
            if (IsInitialized)
                return;

            this._utilService.getLocalizationPart.OnComplete += getLocalizationPart_OnComplete;
            this._utilService.getLocalizationPart.OnError += OnError;

            this._utilService.getLocalization.OnComplete += getLocalization_OnComplete;
            this._utilService.getLocalization.OnError += OnError;

            _locaTable = new Dictionary<string, string>();

            InitializeLocaLoading();
        }

        private void InitializeLocaLoading()
        {
            _bus.Publish(new LoadingStartEvent(this, LoadingType.Loca, 1));

            // The cache is used only when it is enabled and its version check passes; otherwise,
            // or when it holds no parts, every chunk is downloaded again.
            if (DBCache.Instance.CachingEnabled() && DBCache.Instance.CheckVersion())
            {
                bool notEmpty;
                List<GetLocalizationTableResponse> response = DBCache.Instance.Fetch<GetLocalizationTableResponse>(DBCache.Table.LocaParts, out notEmpty);
                if (notEmpty)
                {
                    foreach (GetLocalizationTableResponse getLocalizationTableResponse in response)
                    {
                        //progress for each part
                        _bus.Publish(new LoadingProgressEvent(this, LoadingType.Loca, 1, 1));
                        ICollection keys = getLocalizationTableResponse.Loca.Keys;
                        // empty_count is not a translation and is skipped here, as in CheckResult.
                        foreach (string key in keys.Cast<string>().Where(key => key != "empty_count"))
                        {
                            _locaTable[key] = (string) getLocalizationTableResponse.Loca[key];
                        }
                    }
                    // Pending targets are translated before IsInitializedSelf is set and before
                    // LocaLoadedMessage goes out, so listeners find them already filled.
                    foreach (var translationPropertyReference in translationStack)
                    {
                        translationPropertyReference.translateProperty(GetString(translationPropertyReference.getKey(),translationPropertyReference.getTokens()));
                    }
                    translationStack.Clear();
                    _bus.Publish(new LoadingProgressEvent(this, LoadingType.Loca, 1, 0));
                    IsInitializedSelf = true;
                    _bus.Publish(new ShowIntroMessage(this));
                    _bus.Publish(new LocaLoadedMessage(this));
                    _bus.Publish(new LoadingProgressEvent(this, LoadingType.SpecialInitialLoad, 1, 0));
                    return;
                }
            }

            LoadTablePart();
        }

        /// <summary>
        /// Clears only the cached parts and the offsets; the in-memory table keeps its entries, and
        /// downloaded chunks overwrite them by key.
        /// </summary>
        public void ResetLocaCache()
        {
            DBCache.Instance.ClearCacheTable(DBCache.Table.LocaParts);
            // The server download restarts from the first chunk.
            _nextChunk = 0;
            _entries = 0;
            LoadTablePart();
        }

        public int CurrentSize()
        {
            return _locaTable != null ? _locaTable.Count : 0;
        }

        /// <summary>
        /// Requests LOCA_CHUNK_SIZE entries starting at _nextChunk; the answer arrives in
        /// getLocalizationPart_OnComplete.
        /// </summary>
        protected virtual void LoadTablePart()
        {
                _utilService.GetLocalizationPart(LOCA_CHUNK_SIZE, _nextChunk, null);
        }

        /// <summary>
        /// Cache identifier of the chunk at the current offset, e.g. "1000_2000" for the third
        /// chunk, so it must be read before _nextChunk advances.
        /// </summary>
        protected string GetCurrentIdentifier()
        {
            return LOCA_CHUNK_SIZE + "_" + _nextChunk;
        }

        public bool HasKey(string key)
        {
            // Lookups lowercase the key, so only entries stored in lower case can match; GetString
            // does the same.
            key = key.ToLower ();
            return _locaTable != null && _locaTable.ContainsKey(key);
        }

        /// <summary>
        /// Once the table is null, GetString returns keys unchanged until InitializeSelf runs
        /// again.
        /// </summary>
        protected override void DeInitializeSelf()
        {
            this._locaTable = null;
            _nextChunk = 0;
            _entries = 0;
            this._utilService.getLocalizationPart.OnComplete -= getLocalizationPart_OnComplete;
            this._utilService.getLocalizationPart.OnError -= OnError;
            this._utilService.getLocalization.OnComplete -= getLocalization_OnComplete;
            this._utilService.getLocalization.OnError -= OnError;
            IsInitializedSelf = false;
        }

        public string GetString(string key)
        {
            // Without a table, or with an empty key, the key itself becomes the visible text.
            if (_locaTable == null || key == string.Empty)
            {
                return key;
            }

            key = key.ToLower();
            if (_locaTable.ContainsKey(key))
            {
                return _locaTable[key];
            }
            else if (IsInitialized)
            {
                // A miss after initialization starts an asynchronous single-key request; this call
                // still returns the key, and getLocalization_OnComplete stores the value so that
                // later calls find it. Before initialization, misses are not requested.
                Logger.Log("[Loca]Loca-key not cached, yet. Trying to receive it from server.", LogLevel.DEBUG);
                _utilService.GetLocalization(key);
                return key;
            }
            else
            {

                return key;
            }
        }

        //This method replaces a list of tokens(KVP Key,Value) in a localized string.
        //Each token-value in tokens will be replaced within the localized string.
        //The replacement token within the localization-string starts either with a dollar-sign $ or with a square bracket [.
        //The value for the the replacement token-value is given in token ending with either a dollar-sign $ or with a square bracket ].
        //Note that the [] bracket should only enclose the token, letters or nummbers, but not $ or other characters beside bracket.
        public string GetString(string key, Dictionary<string, string> tokens)
        {
            string result = GetString(key);
            if (tokens != null)
            {
                foreach (var pair in tokens)
                {
                    // Plain substring replacement in dictionary order: with tokens {count: "3"},
                    // "You own $count coins" and "You own [count] coins" both become "You own 3
                    // coins"; a "$count" inside "$counter" is replaced as well.
                    result = result.Replace("$" + pair.Key, pair.Value);
                    result = result.Replace("[" + pair.Key + "]", pair.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Same replacement as the dictionary overload, with tokens given as name and value pairs:
        /// ("key", "count", "3") replaces $count and [count] with 3.
        /// </summary>
        public string GetString(string key, params string[] parameterTuples)
        {
            string result = GetString(key);
            if (parameterTuples != null)
            {
                // With an odd count one name has no value, so no token is replaced and the
                // looked-up text is returned.
                if (parameterTuples.Length % 2 != 0)
                {
                    Logger.Log("[Localization]Warning! Uneven number of parameters given! Skipped parameter replacement...", LogLevel.WARNING);
                    return result;
                }
                for (int i = 0; i < parameterTuples.Length; i += 2)
                {
                    result = result.Replace("$" + parameterTuples[i], parameterTuples[i + 1]);
                    result = result.Replace("[" + parameterTuples[i] + "]", parameterTuples[i + 1]);
                }
            }
            return result;
        }

        private void OnError(WebError error)
        {
            GalsaNia.Core.Utils.WebLogger.Log(error);
        }
        #endregion

        private void getLocalizationPart_OnComplete(GalsaNia.Quatatia.WebServices.DataTransfer.GetLocalizationTableResponse response)
        {
            // A full chunk means more entries may follow, so the next one is requested, while a
            // shorter one ends loading. With 2500 entries, offsets 0, 1000 and 2000 return 1000,
            // 1000 and 500; with exactly 2000, a third request returning 0 ends it.
            if (CheckResult(response) >= LOCA_CHUNK_SIZE)
            {
                _bus.Publish(new LoadingProgressEvent(this, LoadingType.Loca, 1, 1));
                LoadTablePart();
            }
            else
            {
                // Same completion sequence as the cache path in InitializeLocaLoading.
                foreach (var translationPropertyReference in translationStack)
                {
                    translationPropertyReference.translateProperty(GetString(translationPropertyReference.getKey(), translationPropertyReference.getTokens()));
                }
                translationStack.Clear();
                _bus.Publish(new LoadingProgressEvent(this, LoadingType.Loca, 1, 0));
                IsInitializedSelf = true;
                _bus.Publish(new ShowIntroMessage(this));
                _bus.Publish(new LocaLoadedMessage(this));
                _bus.Publish(new LoadingProgressEvent(this, LoadingType.SpecialInitialLoad, 1, 0));
            }
        }

        /// <summary>
        /// checks the result for the new loca table, fills it, caches and returns the number of new entries in it
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private int CheckResult(GetLocalizationTableResponse response)
        {
            AnnoyingIosHashtable data = GetData(response);
            // The response is cached before _nextChunk changes, so its identifier names the offset
            // it was requested at.
            if (DBCache.Instance.CachingEnabled())
            {
                DBCache.Instance.Insert<GetLocalizationTableResponse>(DBCache.Table.LocaParts, response, GetCurrentIdentifier());
            }

            var entriesAdded = 0;

            ICollection keys = data.Keys;

            foreach (string key in (IEnumerable)keys)
            {
                if (key == "empty_count")
                {
                    continue;
                }
                _entries++;
                entriesAdded++;
                _locaTable[key] = (string)data[key];
            }
            // _entries is cumulative across chunks while entriesAdded counts only this response;
            // setting the offset to the total makes the next request start right after the last
            // entry received.
            _nextChunk = _entries;
            return entriesAdded;
        }

        /// <summary>
        /// Overridable hook choosing where the entries of a response are read from.
        /// </summary>
        protected virtual AnnoyingIosHashtable GetData(GetLocalizationTableResponse response)
        {
            return response.Loca;
        }

        private void getLocalization_OnComplete(GetLocalizationResponse response)
        {
            // A response arriving after DeInitializeSelf finds a null table and is only logged.
            if (_locaTable != null)
            {
                _locaTable[response.hash] = response.value;
            }
            Logger.Log("[Loca]Loca-key received from server: " + response.hash + ", " + response.value, LogLevel.DEBUG);
        }

        /// <summary>
        /// Gets the string lazy init.
        /// </summary>
        /// <typeparam name="T"> value type of the value you want to translate </typeparam>
        /// <param name="outObj"> the object you want to change </param>
        /// <param name="outExpr">the property you want to change. note: for expression syntax: (r => r.Plaintext) is the normal way, because we are expecting a member expression.</param>
        /// <param name="key">the key you want to get translated </param>
        /// <param name="tokens">the  tokens for translation</param>
        public void GetStringLazyInit<T>(T outObj, Expression<Func<T, string>> outExpr, string key,
            Dictionary<string, string> tokens = null)
        {
            // The body must be a property access such as r => r.Plaintext; a field or a method
            // call makes these casts throw InvalidCastException.
            var memberExpression = (MemberExpression)outExpr.Body;
            var property = (PropertyInfo)memberExpression.Member;
            var reference = new TranslationPropertyReference<T>(outObj, property, key, tokens);
            // Once initialized, the property is set now; before that, the reference waits in
            // translationStack and is filled when loading completes.
            if (IsInitialized)
            {
                reference.translateProperty(GetString(key, tokens));
            }
            else
            {
                translationStack.Add(reference);
            }
        }
    }
}
