using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using Alvario.Various;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Cache
{
    /// <summary>
    /// Root object written to cache.json. Lookups scan CachedFiles by Key one entry at a time, so
    /// each check costs time in proportion to the number of entries.
    /// </summary>
    [Serializable]
    public class CacheWrapper
    {
        [SerializeField]
        public List<UrlEntityPair> CachedFiles = new List<UrlEntityPair>();
    }

    /// <summary>
    /// Concrete non-generic subclass, because Unity's serializer does not store generic types
    /// directly.
    /// </summary>
    [Serializable]
    public class UrlEntityPair : StringObjectPair<CacheEntity> { }

    /// <summary>
    /// ExpireDate is kept as text and read with DateTime.Parse during cleanup; null or empty means
    /// the entry never expires. Hash is the lowercase hex SHA-256 of the stored bytes.
    /// </summary>
    [Serializable]
    public class CacheEntity
    {
        [SerializeField]
        public string ExpireDate;

        [SerializeField]
        public string Hash;

        [SerializeField]
        public string PathToFile;

        [SerializeField]
        public string Url;
    }

    /// <summary>
    /// A MonoBehaviour so that downloads can run as coroutines. Subclasses supply the download,
    /// encode and decode steps. T is a class so TryGetCachedEntity can return null on a miss.
    /// </summary>
    public abstract class AbstractCache<T> : MonoBehaviour where T : class
    {
        protected CacheWrapper CacheWrapperClass = new CacheWrapper();
        protected string CacheName = "Default";
        public bool ShowLogs;

        protected virtual string PathToCache()
        {
            // The trailing slash lets file names be appended directly. CacheName stays "Default"
            // until LoadCache sets it.
            return Application.persistentDataPath + "/Cache/" + CacheName + "/";
        }

        protected virtual string PathToCacheConfig
        {
            get { return PathToCache() + "cache.json"; }
        }

        /// <summary>
        /// Creates a hash out of the url to create a file path.
        /// </summary>
        /// <param name="url"></param>
        public virtual string GetUrlHash(string url)
        {
            // Hex of string.GetHashCode, at most 8 characters; a hash code of -1 gives "FFFFFFFF".
            // Two URLs with the same hash code map to the same file name.
            return string.Format("{0:X}", url.GetHashCode());
        }

        /// <summary>
        /// Loads the cache from application.persistentDatapath
        /// </summary>
        public virtual void LoadCache(string cacheName)
        {
            // Set before any path is built, because PathToCache reads CacheName.
            CacheName = cacheName;
            // create cache dir
            if (!Directory.Exists(PathToCache()))
                Directory.CreateDirectory(PathToCache());

            // load cache file
            if (!File.Exists(PathToCacheConfig))
                return;
            var jsonCacheWrapper = File.ReadAllText(PathToCacheConfig);
            // Overwrites the fields of the existing wrapper. If cache.json does not exist, the
            // return above leaves the in-memory list unchanged.
            JsonUtility.FromJsonOverwrite(jsonCacheWrapper, CacheWrapperClass);
        }

        public virtual void SaveCache()
        {
            var jsonCacheWrapper = JsonUtility.ToJson(CacheWrapperClass);
            // Rewrites the whole config each time. The folder must already exist, and LoadCache is
            // what creates it.
            File.WriteAllText(PathToCacheConfig, jsonCacheWrapper);
        }

        public virtual void CleanUpCache()
        {
            if (ShowLogs)
                Debug.Log("[Cache] - Cleaning up cache");

            // search for expired files
            for (var i = CacheWrapperClass.CachedFiles.Count - 1; i >= 0; i--)
            {
                var cachedFile = CacheWrapperClass.CachedFiles[i];
                if (string.IsNullOrEmpty(cachedFile.Obj.ExpireDate))
                    continue; // no expire date -> no delete
                // Parses with the current culture. An unparsable date throws and stops the loop
                // part way through.
                var expireDate = DateTime.Parse(cachedFile.Obj.ExpireDate);
                // Compared against local time. An entry whose time equals now counts as expired.
                // Removals are not saved here; call SaveCache afterwards.
                if (expireDate > DateTime.Now)
                    continue; // not expired, skip this file

                if (ShowLogs)
                    Debug.Log("[Cache] - Deleting file " + cachedFile.Obj.Url + " because file was expired!");
                // delete expired file
                if (File.Exists(cachedFile.Obj.PathToFile))
                    File.Delete(cachedFile.Obj.PathToFile);

                // remove from config
                CacheWrapperClass.CachedFiles.RemoveAt(i);
            }
        }

        public virtual void ClearCache()
        {
            if (CacheWrapperClass == null || CacheWrapperClass.CachedFiles == null)
                return;
            if (ShowLogs)
                Debug.Log("[Cache] - Clearing Cache | Deleting " + CacheWrapperClass.CachedFiles.Count + " entries");
            // delete all cached files
            foreach (var cachedFile in CacheWrapperClass.CachedFiles)
            {
                // Rebuilds the path from the URL hash instead of using PathToFile. File.Delete
                // does nothing for a missing file, so a lost file does not stop the loop.
                var urlHash = GetUrlHash(cachedFile.Key);
                File.Delete(PathToCache() + urlHash);
            }

            File.Delete(PathToCacheConfig);
        }

        /// <summary>
        /// Beware, on downloaded files this method initiate that the whole image is in the cache.
        /// Not only the header of the image. For small images this is fine but on large backgrounds it will fill cache rapidly.
        /// So use with caution.
        /// </summary>
        /// <param name="url"></param>
        public virtual void DownloadToCache(string url, string expireDate = null)
        {
            // The coroutine runs on this component and stops if its GameObject is disabled or
            // destroyed.
            StartCoroutine(DownloadAndCache(url, expireDate));
        }

        /// <summary>
        /// Add a file to cache by simple given byte array as input.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="bytes"></param>
        /// <param name="expireDate"></param>
        protected virtual void AddToCache(string url, byte[] bytes, string expireDate = null)
        {
            // already cached, skip
            if (HasCached(url))
            {
                if (ShowLogs)
                    Debug.LogWarning("[Cache] - File already cached! Not caching again!");
                return;
            }

            // create filename from url hash
            var entryHash = GetUrlHash(url);

            // try to write the cache file
            try
            {
                // A failed write is only logged. The config entry below is added either way.
                File.WriteAllBytes(PathToCache() + entryHash, bytes);
            }
            catch (Exception ex)
            {
                Debug.LogError(
                    "Warning: Error while trying to write to cache in application.persistenPath. Make sure \"Write Access\" in Project Settings is set to \"External\". " +
                    ex.StackTrace);
            }

            // create config entry
            CacheWrapperClass.CachedFiles.Add(new UrlEntityPair
            {
                Key = url,
                Obj = new CacheEntity
                {
                    Hash = HashData(bytes),
                    ExpireDate = expireDate,
                    PathToFile = PathToCache() + entryHash,
                    Url = url
                }
            });

            // Each add saves the full config.
            SaveCache();
        }

        public abstract void AddToCache(string url, T instance, string expireDate = null);

        /// <summary>
        /// Cheap checks run first. The last step re-hashes the file on disk, so a file changed
        /// after caching counts as a miss. The hash argument must be lowercase hex, in the form
        /// HashData returns.
        /// </summary>
        public virtual bool HasCached(string url, string hash)
        {
            // find url in list
            var urlEntity = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));

            if (urlEntity == null)
                return false;
            // check path
            var path = urlEntity.Obj.PathToFile;
            if (!File.Exists(path))
                return false; // not hit

            // verify hash
            if (!string.Equals(urlEntity.Obj.Hash, hash))
                return false;

            if (ShowLogs)
                Debug.Log("[Cache] - File is cached: " + url);

            // check hash
            var cachedBytes = File.ReadAllBytes(urlEntity.Obj.PathToFile);
            return string.Equals(hash, HashData(cachedBytes));
        }

        /// <summary>
        /// Checks only that the key exists and that the file at the hash-derived path exists. The
        /// content is not verified.
        /// </summary>
        public virtual bool HasCached(string url)
        {
            // search in cache hash list
            if (!CacheWrapperClass.CachedFiles.Exists(p => string.Equals(p.Key, url)))
                return false;

            // use hash to create path
            var hash = GetUrlHash(url);
            var pathname = PathToCache() + hash;

            // file not found
            if (!File.Exists(pathname))
                return false; // not hit

            if (ShowLogs)
                Debug.Log("[Cache] - File is cached: " + url);
            return true; // hit
        }

        /// <summary>
        /// Hash a given byte array
        /// </summary>
        /// <param name="bytes"></param>
        public virtual string HashData(byte[] bytes)
        {
            // 32 hash bytes become 64 hex characters, two per byte through "x2". For example, byte
            // 10 becomes "0a".
            var sha256 = new SHA256Managed();

            String hash = String.Empty;

            byte[] hashValue = sha256.ComputeHash(bytes);
            foreach (byte b in hashValue)
            {
                hash += b.ToString("x2");
            }
            return hash;
        }

        /// <summary>
        /// Hash a given string
        /// </summary>
        /// <param name="text"></param>
        public virtual string HashData(string text)
        {
            // ASCII turns every non-ASCII character into '?', so texts that differ only in those
            // characters hash the same.
            return HashData(Encoding.ASCII.GetBytes(text));
        }

        protected abstract IEnumerator DownloadAndCache(string url, string expireDate = null);

        /// <summary>
        /// Paramter url is used to find a matching file in cache and paramter instance is filled by it
        /// </summary>
        /// <param name="url"></param>
        /// <param name="instance"></param>
        public virtual bool TryGetCachedEntity(string url, out T instance)
        {
            // Stays null on every false return.
            instance = null;
            var urlEntity = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));

            if (urlEntity == null)
                return false;

            if (!File.Exists(urlEntity.Obj.PathToFile))
                return false;

            var bytes = File.ReadAllBytes(urlEntity.Obj.PathToFile);

            // True means the file was read. It does not show that decoding produced usable
            // content.
            instance = ObjectFromBytes(bytes);

            return true;
        }

        public abstract event Action<string, T> EventFileDownloaded;

        /// <summary>
        /// Converts a cached byte representation to an entity instance
        /// </summary>
        /// <param name="bytes"></param>
        public abstract T ObjectFromBytes(byte[] bytes);
    }


    /// <summary>
    /// Uses its own Textures subfolder, so it never shares a folder with other caches that have the
    /// same CacheName.
    /// </summary>
    public class TextureCache : AbstractCache<Texture2D>
    {
        public override event Action<string, Texture2D> EventFileDownloaded;

        protected override string PathToCache()
        {
            return Application.persistentDataPath + "/Cache/Textures/" + CacheName + "/";
        }

        public override void AddToCache(string url, Texture2D instance, string expireDate = null)
        {
            // Takes the last three characters, and only for URLs longer than 4. The comparison is
            // case-sensitive: "x.jpg" gives "jpg", while ".JPG", ".jpeg" or a query string fall
            // back to PNG.
            var urlFileEnding = url.Length > 4 ? url.Substring(url.Length - 3, 3) : string.Empty;
            // JPG is used only for ARGB32 or RGB24 textures; every other format is stored as PNG.
            var bytes = string.Equals(urlFileEnding, "jpg") && (instance.format == TextureFormat.ARGB32 || instance.format == TextureFormat.RGB24)
                ? instance.EncodeToJPG()
                : instance.EncodeToPNG();
            AddToCache(url, bytes, expireDate);
        }

        protected override IEnumerator DownloadAndCache(string url, string expireDate = null)
        {
            // false means readable. EncodeToPNG and EncodeToJPG in AddToCache need access to the
            // pixels.
            UnityWebRequest www = UnityWebRequest.GetTexture(url, false);
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // The texture is re-encoded before storing, so the cached bytes can differ from
                // what the server sent.
                var tex = ((DownloadHandlerTexture)www.downloadHandler).texture;
                AddToCache(url, tex, expireDate);
                // Raised only on success and after caching. On a network error no event is raised.
                if(EventFileDownloaded != null) EventFileDownloaded(url, tex);        
            }

        }

        public override Texture2D ObjectFromBytes(byte[] bytes)
        {
            // The 2x2 size is a placeholder; LoadImage resizes the texture from the image data.
            Texture2D texture2D = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture2D.LoadImage(bytes);
            texture2D.Apply(false);
            return texture2D;
        }
    }
}
