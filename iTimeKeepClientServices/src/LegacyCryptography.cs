/*
 * Implements ICryptography by hashing the key string with SHA-256 into a 32-byte Rijndael key and
 * using the first 16 bytes of that same hash as the IV. Text is encoded as UTF-16
 * (Encoding.Unicode) before encryption and returned as Base64. Every string overload funnels into
 * the byte overloads, which call TransformFinalBlock on a transform from GetEncryptor or
 * GetDecryptor. The same key string therefore always yields the same key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace iTimeKeep.Client.Services
{
	/// <summary>
	/// Cryptodraphy in use until 3.1 release
	/// </summary>
	public class LegacyCryptography : ICryptography
	{
		public string Decrypt(string inputString, string encryptionKey)
		{
			var keyBytes = HashKey256(encryptionKey);
			// The IV comes from the key, so Encrypt and Decrypt rebuild an identical key and IV
			// from the same key string without storing either.
			var ivBytes = GetValidIV(keyBytes);

			return Decrypt(inputString, GetDecryptor(keyBytes, ivBytes));
		}

		public string Encrypt(string inputString, string encryptionKey)
		{
			var keyBytes = HashKey256(encryptionKey);
			var ivBytes = GetValidIV(keyBytes);

			return Encrypt(inputString, GetEncryptor(keyBytes, ivBytes));
		}

		public string HashString(string inputString)
		{
			return "";
		}

		public string DeriveKey(string inputString, string salt, int iterations)
		{
			var saltBytes = Encoding.Unicode.GetBytes(salt);
			return Convert.ToBase64String(new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(inputString), saltBytes, iterations).GetBytes(20));
		}

		public CryptoInfo GetCryptoInfo(string key)
		{
			var keyBytes = HashKey256(key);
			var ivBytes = GetValidIV(keyBytes);
			return new CryptoInfo()
			{
				Encryptor = GetEncryptor(keyBytes, ivBytes),
				Decryptor = GetDecryptor(keyBytes, ivBytes)
			};
		}

		public string Encrypt(string inputString, ICryptoTransform encryptor)
		{
			var inputBytes = Encoding.Unicode.GetBytes(inputString);
			return Convert.ToBase64String(Encrypt(inputBytes, encryptor));
		}

		public byte[] Encrypt(byte[] inputBytes, ICryptoTransform encryptor)
		{
			return encryptor.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
		}

		public string Decrypt(string inputString, ICryptoTransform decryptor)
		{
			var inputBytes = Convert.FromBase64String(inputString);
			var outputBytes = Decrypt(inputBytes, decryptor);
			// Decoding as UTF-16 must mirror the UTF-16 encoding in Encrypt. StringCipher uses
			// UTF-8 instead, so its plaintext bytes would not decode correctly here.
			return Encoding.Unicode.GetString(outputBytes);
		}

		public byte[] Decrypt(byte[] inputBytes, ICryptoTransform decryptor)
		{
			return decryptor.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
		}

		private byte[] HashKey256(string theKey)
		{
			var keyBytes = Encoding.Unicode.GetBytes(theKey);
			var sha256 = new SHA256Managed();
			return sha256.ComputeHash(keyBytes);
		}

		private byte[] GetValidIV(byte[] theHashedKey)
		{
			var bytesCount = 16; //maximum 32 bytes
			var ivBytes = new byte[bytesCount];
			Array.Copy(theHashedKey, ivBytes, bytesCount);
			return ivBytes;
		}

		private ICryptoTransform GetEncryptor(byte[] theKeyBytes, byte[] theIvBytes)
		{
			// Apart from padding, Rijndael's defaults apply: CBC mode and a 128-bit block, which
			// is why the IV must be 16 bytes.
			var rij = new RijndaelManaged { Padding = PaddingMode.PKCS7 };
			return rij.CreateEncryptor(theKeyBytes, theIvBytes);
		}

		private ICryptoTransform GetDecryptor(byte[] theKeyBytes, byte[] theIvBytes)
		{
			var rij = new RijndaelManaged { Padding = PaddingMode.PKCS7 };
			return rij.CreateDecryptor(theKeyBytes, theIvBytes);
		}
	}

}
