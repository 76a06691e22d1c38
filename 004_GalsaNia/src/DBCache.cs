/*
 * Keeps downloaded backend data on disk between sessions as one binary-serialized file per item,
 * under a folder per table inside Application.persistentDataPath. Insert only queues items in
 * memory. WriteCache then starts a coroutine that writes one queued item per frame and, once the
 * queue is empty, stores CacheVersionKey in PlayerPrefs. On the read side, UseCache first asks
 * CheckVersion whether that stored key is close enough to the current one, clearing every table
 * folder if it is not. It then hands each object that Fetch deserializes to the caller's callback.
 * Reading and writing both build their formatter through MyFormatter, so the same surrogates apply
 * on both sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Dialogues;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Cache raw Backendata after the Download and write it to a file
/// </summary>
[JetBrains.Annotations.UsedImplicitlyAttribute]
public class DBCache : MonoBehaviour
{
    //================================================================================
    // private Fields
    //================================================================================

    private const string CacheFoltername = "DataCache";
    /// <summary>
    /// Largest allowed gap, exclusive, between the version stored in PlayerPrefs and
    /// CacheVersionKey: a stored 1000 accepts keys 881 through 1119, while 1120 or 880 clears the
    /// cache.
    /// </summary>
    private const int CacheTolerance = 120;

    /// <summary>
    /// Contains all cache tables
    /// </summary>
    public enum Table
    {
        /// <summary>
        /// Each member's name becomes a folder name through ToString in GetPath, so renaming a
        /// member moves where that table is stored and leaves its old files unread.
        /// </summary>
        LocaParts,
        GameConstants,
        Prototypes,
        Products,
        Productions,
        Tasks,
        Dialogues,
        Tips,
        Level,
        Extensions,
        Loot,
        Screenshot,
        Achievements,
        SpecialOffers,
        Textures,
        DontCache
    }

    /// <summary>
    /// Serializable Textures
    /// </summary>
    [Serializable]
    public class SerializedTextureObject
    {
        public SerializedTextureObject(Texture2D tex)
        {
            Serialize(tex);
        }

        /// <summary>
        /// BinaryFormatter stores fields, so these private auto-properties persist through their
        /// backing fields, with the pixels kept as PNG text rather than as the Texture2D itself.
        /// </summary>
        private int Width { get; set; }
        private int Height { get; set; }
        private string Base64 { get; set; }
        public DateTime Expiration { get; set; }

        private void Serialize(Texture2D tex)
        {
            Width = tex.width;
            Height = tex.height;
            Base64 = Convert.ToBase64String(tex.EncodeToPNG());
        }

        public Texture2D Deserialize()
        {
            var png = Convert.FromBase64String(Base64);

            // Width and height only size the new texture; LoadImage then fills it from the decoded
            // PNG bytes.
            var tex = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
            tex.LoadImage(png);
            return tex;
        }
    }

    /// <summary>
    /// Handles cacheable items to store in the cache foldestructure
    /// </summary>
    [Serializable]
    // ReSharper disable once InconsistentNaming
    private class CacheEntry
    {
        /// <summary>
        /// Only Content is serialized to disk. Identifier picks the file name and Table picks the
        /// folder, so Fetch gets back the stored content objects, not entries.
        /// </summary>
        public CacheEntry()
        {
        }

        /// <summary>
        /// Get or set the content
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Get or set the Identifier
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Get or set the Tablename
        /// </summary>
        public Table Table { get; set; }
    }
    /// <summary>
    /// Set in Awake; if several components exist, the last one to wake becomes Instance.
    /// </summary>
    public static DBCache Instance { get; private set; }
    /// <summary>
    /// Read through CachingEnabled: turning it off makes UseCache report a miss without touching
    /// the disk, while Insert and WriteCache still write.
    /// </summary>
    public bool CacheEnabled = true;

    /// <summary>
    /// CheckVersion memoizes its answer in these two flags for the component's lifetime, so a
    /// change to CacheVersionKey after the first check is not seen.
    /// </summary>
    private bool cacheChecked;
    private bool cacheValide;
    /// <summary>
    /// Pending writes, created lazily by Insert and drained from the front by WriteCacheAsync.
    /// </summary>
    private List<CacheEntry> entriesToWrite;

    /// <summary>
    /// Non-null while a write pass runs; WriteCache tests it so that no second pass starts
    /// alongside.
    /// </summary>
    private Coroutine _writingCacheCoroutine;

    public int CacheVersionKey { get; set; }

    private const string VersionPlayerprefsKey = "WONDER_DBCache_";

    /// <summary>
    /// A missing PlayerPrefs key, which is the case until some write pass has finished and called
    /// SetVersion, counts as outdated and wipes every table folder.
    /// </summary>
    public bool CheckVersion()
    {
        if (cacheChecked)
            return cacheValide;


        if (!PlayerPrefs.HasKey(VersionPlayerprefsKey))
        {
            ClearOutdatedCache();
            cacheChecked = true;
            return false;
        }

        // check version and delete if outdated
        if (Math.Abs(PlayerPrefs.GetInt(VersionPlayerprefsKey) - CacheVersionKey) < CacheTolerance)
        {
            cacheValide = true;
            cacheChecked = true;
            return true;
        }
        
        ClearOutdatedCache();
        cacheChecked = true;
        return false;
    }

    public bool CachingEnabled()
    {
        return CacheEnabled;
    }

    /// <summary>
    /// Fetches the cached entries of a table, or only the one stored for the identifier
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <param name="table">table name</param>
    /// <param name="success">true if at least one entry was found</param>
    /// <param name="identifier">cache key, empty for all entries</param>
    /// <returns>the cached entries, or null on error</returns>
    public List<T> Fetch<T>(Table table, out bool success, string identifier = "") where T : class
    {
        try
        {
            var results = new List<T>();

            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

            // With an identifier, its hash is the search pattern, so at most that one file is
            // read; without one, every file in the table folder is deserialized and objects of
            // other types are skipped. Any exception, such as one from a corrupt file, drops the
            // partial results and returns null with success false, so callers must test success
            // first.
            var path = "*.*";
            if (!string.IsNullOrEmpty(identifier))
                path = HashIdentifier(identifier);
            // GetPath creates the folder when missing, so an empty or new table yields an empty
            // list with success false rather than an exception.
            var files = Directory.GetFiles(GetPath(table), path);
            foreach (var filename in files)
            {
                using (Stream destream = File.Open(filename, FileMode.Open))
                {
                    var bFormatter = MyFormatter();

                    destream.Seek(0, SeekOrigin.Begin);
                    var contentObject = bFormatter.Deserialize(destream);
                    destream.Close();

                    if (contentObject is T)
                        results.Add(contentObject as T);
                }
            }

            success = results.Any();
            return results;
        }
        catch (Exception)
        {
            success = false;
            return null;
        }
    }

    /// <summary>
    /// Nothing reaches disk here; the item waits for WriteCache. Entries in one table with the same
    /// identifier hash to the same file name, and the default empty identifier gives all such
    /// entries one shared file.
    /// </summary>
    public void Insert<T>(Table table, T input, string identifier = "") where T : class
    {
        if (entriesToWrite == null)
            entriesToWrite = new List<CacheEntry>();

        var newCacheEntry = new CacheEntry {Content = input, Identifier = identifier, Table = table};
        entriesToWrite.Add(newCacheEntry);
    }

    /// <summary>
    /// Does nothing if the queue is empty or a pass is already running. Items inserted during a
    /// pass are still picked up, because its loop rereads the queue count each time.
    /// </summary>
    public void WriteCache()
    {
        if (entriesToWrite != null && entriesToWrite.Count > 0 && _writingCacheCoroutine == null)
            _writingCacheCoroutine = StartCoroutine(WriteCacheAsync());
    }

    /// <summary>
    /// Stops the running pass and starts a new one over whatever is still queued. Each item is
    /// written and removed within one frame before the pass yields, so stopping between frames
    /// drops no item.
    /// </summary>
    public void ForceWrite()
    {
        if (_writingCacheCoroutine != null)
        {
            StopCoroutine(_writingCacheCoroutine);
            _writingCacheCoroutine = null;
        }
        WriteCache();
    }

    /// <summary>
    /// Removes the folder with all its files; the next GetPath call recreates it empty.
    /// </summary>
    public void ClearCacheTable(Table table)
    {
        var path = GetPath(table);
        if (Directory.Exists(path))
            Directory.Delete(path, true);
    }

    /// <summary>
    /// Walks every Table member, DontCache included, and GetPath creates each folder just before it
    /// is deleted. The try wraps the whole loop, so an exception silently skips the remaining
    /// tables.
    /// </summary>
    private static void ClearOutdatedCache()
    {
        try
        {
            var tables = Enum.GetValues(typeof (Table)).Cast<Table>();

            foreach (var table in tables)
            {
                var path = GetPath(table);

                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Hashes the identifier to a file name for the cache
    /// </summary>
    /// <param name="identifier">cache key</param>
    /// <returns>hashed cache key</returns>
    private static string HashIdentifier(string identifier)
    {
        // MD5 of the identifier's bytes in Encoding.Default, written as 32 uppercase hex digits
        // after removing the dashes BitConverter inserts. The same identifier always maps to the
        // same file name, which lets Fetch find it.
        var md5 = new MD5CryptoServiceProvider();
        var fromData = Encoding.Default.GetBytes(identifier);
        var targetData = md5.ComputeHash(fromData);
        return BitConverter.ToString(targetData).Replace("-", string.Empty);
    }

    //================================================================================
    // Private Methods
    //================================================================================

    private static string GetPath(Table table)
    {
        // The cache root is persistentDataPath/DataCache/<table name>; creating it on demand lets
        // every caller assume the folder exists.
        var path = Path.Combine(Path.Combine(Application.persistentDataPath, CacheFoltername), table.ToString());
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        return path;
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Called only when a write pass empties the queue, so CheckVersion sees a version only after
    /// files have been written under it.
    /// </summary>
    private void SetVersion()
    {
        try
        {
            PlayerPrefs.SetInt(VersionPlayerprefsKey, CacheVersionKey);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Registers surrogates for JObject, JArray, Cell and the two dialogue types, so that these are
    /// written and read through their surrogate classes. A new formatter is built per file.
    /// </summary>
    private BinaryFormatter MyFormatter()
    {
        var bFormatter = new BinaryFormatter();
        var surrogateSelector = new SurrogateSelector();

        var context = new StreamingContext(StreamingContextStates.All);

        //Register type surrogate
        var jObjectSerializationSurrogate = new JObjectSerializationSurrogate();
        surrogateSelector.AddSurrogate(typeof (JObject), context, jObjectSerializationSurrogate);

        var jArraySerializationSurrogate = new JArraySerializationSurrogate();
        surrogateSelector.AddSurrogate(typeof(JArray), context, jArraySerializationSurrogate);

        var cellSerializationSurrogate = new CellSerializationSurrogate();
        surrogateSelector.AddSurrogate(typeof(Cell), context, cellSerializationSurrogate);

        var dialogueSerializationSurrogate = new VODialoguetemplateSerializationSurrogate();
        surrogateSelector.AddSurrogate(typeof (VODialogueTemplate), context, dialogueSerializationSurrogate);

        var dialogueTextSerializationSurrogate = new VODialogueTextSerializationSurrogate();
        surrogateSelector.AddSurrogate(typeof(VODialogueText), context, dialogueTextSerializationSurrogate);
        bFormatter.SurrogateSelector = surrogateSelector;

        return bFormatter;
    }

    private IEnumerator WriteCacheAsync()
    {
        // Each iteration handles the front entry and removes it even when writing threw, so one
        // bad entry cannot stall the queue, and yields so at most one file is written per frame.
        while (entriesToWrite.Count > 0)
        {
            try
            {
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

                var filename = HashIdentifier(entriesToWrite.ElementAt(0).Identifier);

                using (
                    var stream = File.Open(Path.Combine(GetPath(entriesToWrite.ElementAt(0).Table), filename),
                        FileMode.OpenOrCreate))
                {
                    if (Application.isEditor)
                        Debug.Log("Cache Serializing " + GetPath(entriesToWrite.ElementAt(0).Table));
                    var bFormatter = MyFormatter();

					bFormatter.Serialize(stream, entriesToWrite.ElementAt(0).Content);
				}
				if (Application.isEditor)
					Debug.Log("Cache insert " +
                    entriesToWrite.ElementAt(0).Table + "  " +
                    entriesToWrite.ElementAt(0).Identifier);
            }
            catch (Exception e)
            {
                Debug.Log("Cache Write Error:" + e);
            }

            entriesToWrite.RemoveAt(0);

            yield return null;
        }

        // Reached only once the queue is empty: it records the version, then clears the handle so
        // WriteCache can start a new pass.
        SetVersion();
        _writingCacheCoroutine = null;
        yield return null;
    }

    public delegate void UseCacheCallback<T>(T result, bool useCache);

	/// <summary>
	/// Returns false without reading when caching is off or the version check fails. Otherwise it
	/// invokes the callback once per cached object, passing useCache true, and returns whether any
	/// were found; a fetch error also yields false.
	/// </summary>
	public bool UseCache<T>(UseCacheCallback<T> callback, Table table) where T : class
    {
        
        if (CachingEnabled() && CheckVersion())
        {

            bool success;
            var localEntries = Fetch<T>(table, out success, string.Empty);
            if (success)
            {
                foreach (var localEntry in localEntries)
                {
                    callback(localEntry, true);
                }
            }
            return success;



        }
        return false;
    }
}
