/*
 * Serializable record of an uploaded screenshot: hash, token, share text, encoded image and expiry
 * time.
 */
using System;
using GalsaNia.Quatatia.User;
#pragma warning disable 0414

namespace GalsaNia.Quatatia.Modules.Social
{
    [Serializable]
    public class CachedScreenshot
    {
        public string Hash;
        public string Token;
        public string ShareText;
        public string EncodedScreenshot;
        public DateTime Expires;
    }
}
