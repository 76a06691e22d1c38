/*
 * Hash helpers: one returns the lowercase hex MD5 of a string's ASCII bytes, the other returns
 * Unity's device identifier with a salt appended, optionally replaced by its uppercase hex
 * SHA-512.
 */
namespace GalsaNia.Quatatia.Helper
{
    #region using

    using System;
    using System.Security.Cryptography;
    using System.Text;
    using UnityEngine;

    #endregion

    public static class EncodingUtils
    {
        public static string GetMd5Sum(string str)
        {
            // ASCII encoding turns characters outside the 7-bit range into '?', so such strings
            // hash by those bytes.
            Encoder enc = Encoding.ASCII.GetEncoder();
            var unicodeText = str.ToCharArray();
            var result = new byte[enc.GetByteCount(unicodeText, 0, unicodeText.Length, true)];
            enc.GetBytes(unicodeText, 0, unicodeText.Length, result, 0, true);

            MD5 md5 = new MD5CryptoServiceProvider();
            var hashBytes = md5.ComputeHash(result);
            // BitConverter gives dash-separated uppercase pairs; stripping dashes and lowering
            // yields 32 hex characters.
            return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
        }

        public static string GetUniqueDeviceIdentifier(bool hash = false, string salt = "")
        {
            var uId = SystemInfo.deviceUniqueIdentifier + salt;
            if (hash)
            {
                var encoder = Encoding.ASCII;
                var sha512 = new SHA512Managed();
                var hashedBytes = sha512.ComputeHash(encoder.GetBytes(uId));
                // Hex stays uppercase here, 128 characters.
                uId = BitConverter.ToString(hashedBytes).Replace("-", String.Empty);
            }
            return uId;
        }
    }
}
