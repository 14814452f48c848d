/*
 * Encrypts and decrypts text with a block cipher chosen by the caller and the padding SetPadding
 * last set. Text passes through one encoding and cipher bytes travel as Base64. Each call builds a
 * new padded cipher keyed by the key string's encoded bytes.
 */
using System;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace VPN_Sync_Mac.Crypto
{
	// The given block cipher with the given padding, keyed by the key's bytes; the cipher text as Base64.
	public class BCEngine
	{
		private IBlockCipher _blockCipher;
		private Encoding _encoding;
		private IBlockCipherPadding _padding;

		public BCEngine (IBlockCipher blockCipher, Encoding encoding)
		{
			_blockCipher = blockCipher;
			_encoding = encoding;
		}

		public void SetPadding (IBlockCipherPadding padding)
		{
			_padding = padding;
		}

		public string Encrypt (string plain, string key)
		{
			return Convert.ToBase64String (Run (true, _encoding.GetBytes (plain), key));
		}

		public string Decrypt (string cipher, string key)
		{
			return _encoding.GetString (Run (false, Convert.FromBase64String (cipher), key));
		}

		private byte[] Run (bool bEncrypt, byte[] input, string key)
		{
			PaddedBufferedBlockCipher _cipher = new PaddedBufferedBlockCipher (_blockCipher, _padding);
			_cipher.Init (bEncrypt, new KeyParameter (_encoding.GetBytes (key)));
			// The padding always fills out a final block, so with a 16-byte block 20 plain bytes
			// give 32 cipher bytes, which is 44 Base64 characters.
			return _cipher.DoFinal (input);
		}
	}
}
