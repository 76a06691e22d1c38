/*
 * A MonoBehaviour whose Instance is set in Awake, so the last one awakened wins. It loads textures
 * by URL in a coroutine. When caching is enabled and the cache version check passes, it first
 * tries the cached copy. Otherwise it downloads the texture, stores a non-null result in the cache
 * under its URL and writes the cache. Finally it passes the texture to the callback and, if set,
 * to TestImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Resources;
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Resource
{
    public class TextureLoader : MonoBehaviour
    {
        public static TextureLoader Instance { get; private set; }
        public RawImage TestImage;

        private readonly EnsuredService<IResourceManager> _resources = new EnsuredService<IResourceManager>();

        public void Awake()
        {
            Instance = this;
        }

        public void GetTexture(string url, Action<Texture2D> onComplete = null)
        {
            StartCoroutine(StartTextureLoad(url, onComplete));
        }

        protected IEnumerator StartTextureLoad(string url, Action<Texture2D> onComplete)
        {

            Texture2D output = null;
            // Only the first cached entry is used. A miss or a null entry falls through to the
            // download.
            if (DBCache.Instance.CachingEnabled() && DBCache.Instance.CheckVersion())
            {
                bool isCached;
                var cached = DBCache.Instance.Fetch<DBCache.SerializedTextureObject>(DBCache.Table.Textures, out isCached, url);

                if (isCached)
                {
                    var toConvert = cached.FirstOrDefault();

                    if (toConvert != null)
                    {
                        output = toConvert.Deserialize();
                    }
                }
            }

            if (output == null)
            {
                // The second argument requests a readable texture, so it can be encoded for the cache.
                var www = UnityWebRequest.GetTexture(url, false);

	            // On an error the loop logs the message and stops, and the texture is still read
	            // from the handler below.
	            while (!www.isDone)
	            {
		            yield return www.Send();

		            if (www.isError)
		            {
						Debug.Log(www.error);
			            break;
		            }
	            }

                output = ((DownloadHandlerTexture)www.downloadHandler).texture;

                // Only non-null textures are cached, keyed by URL, and each insert writes the
                // cache right away.
                if (DBCache.Instance.CachingEnabled() && output != null)
                {
                    DBCache.SerializedTextureObject sTex = new DBCache.SerializedTextureObject(output);
                    DBCache.Instance.Insert<DBCache.SerializedTextureObject>(DBCache.Table.Textures, sTex, url);

                    DBCache.Instance.WriteCache();
                }
            }

            // The callback receives whatever was loaded, which can be null.
            if (onComplete != null)
            {
                onComplete(output);
            }
            
            if(TestImage != null)
                TestImage.texture = output;
        }



        /// <summary>
        /// LoadImage resizes the 2x2 texture to the image's own dimensions. The texture is created
        /// without mipmaps.
        /// </summary>
        public Texture2D ObjectFromBytes(byte[] bytes)
        {
            var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(bytes);
            tex.Apply(false);
            return tex;
        }
    }
}
