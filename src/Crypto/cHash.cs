using System;
using System.Security.Cryptography;
using System.Text;

namespace VPN_Sync_Mac.Crypto
{
	public class cHash
	{
		public enum HashType
		{
			MD5,
			SHA1
		}

		// The hash of the text's UTF-8 bytes as lower-case hex.
		public static string GetHash (string text, HashType hashType)
		{
			using (HashAlgorithm _hash = hashType == HashType.MD5 ? (HashAlgorithm)MD5.Create () : SHA1.Create ())
			{
				return BitConverter.ToString (_hash.ComputeHash (Encoding.UTF8.GetBytes (text))).Replace ("-", "").ToLower ();
			}
		}
	}
}
