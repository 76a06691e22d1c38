/*
 * Hashes the input's ASCII bytes with MD5 into 32 lowercase hex characters; ASCII encoding turns
 * non-ASCII characters into '?'.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public static class MD5Helper
{
	public static string CalculateHash(string input)
	{
		byte[] ascii = Encoding.ASCII.GetBytes(input);
		byte[] bytes = MD5.Create().ComputeHash(ascii);
		return BitConverter.ToString(bytes).Replace("-", String.Empty).ToLower();
	}
}
