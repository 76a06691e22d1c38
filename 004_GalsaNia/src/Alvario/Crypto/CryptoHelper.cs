/*
 * Hashes strings with MD5, giving 32 lowercase hex characters, or with SHA-256, giving the raw 32
 * bytes, both over the input's UTF-8 bytes. It also builds random hex strings from a cryptographic
 * random source.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Alvario.Crypto
{
	public static class CryptoHelper
	{
		public static string CreateMD5(string txt)
		{
			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			byte[] hashedBytes = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(txt));
			return BitConverter.ToString(hashedBytes).Replace("-", string.Empty).ToLower(); 
		}

		public static byte[] GetSHA256Hash(string hashBase)
		{
			using (HashAlgorithm hashAlgorithm = new SHA256Managed())
			{
				byte[] byteValue = Encoding.UTF8.GetBytes(hashBase);
				byte[] byteHash = hashAlgorithm.ComputeHash(byteValue);
				return byteHash;
			}
		}

		public static string GetRandomString(int length)
		{
			byte[] byteHash = new byte[32];
			using (RandomNumberGenerator randomGenerator = new RNGCryptoServiceProvider())
			{
				randomGenerator.GetBytes(byteHash);
			}
			string sha256String = "";
			foreach (byte b in byteHash)
			{
				sha256String += string.Format("{0:x2}", b);
			}
			// The 32 random bytes give 64 hex characters, so a length above 64 or below zero makes
			// Substring throw.
			return sha256String.Replace("-", string.Empty).ToLower().Substring(0, length);
		}
	}
}
