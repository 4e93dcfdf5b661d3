/*
 * Implements ICryptography mostly by delegating to StringCipher. An optional second ICryptography
 * is consulted only when decrypting with a key string fails. No other member uses that fallback:
 * encryption and the transform-based overloads go straight to StringCipher, so encrypted output is
 * always in StringCipher's format.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace iTimeKeep.Client.Services
{
	/// <summary>
	/// Cryptography base utilities.
	/// </summary>
	public class Cryptography : ICryptography
	{
		private readonly ICryptography _legacyCryptography;

        public Cryptography(ICryptography legacyCryptography = null)
        {
			_legacyCryptography = legacyCryptography;
        }

		public string Decrypt(string inputString, string encryptionKey)
		{
			// Any exception from StringCipher triggers the fallback, such as invalid Base64 or a
			// padding failure under the wrong key. A result returned without throwing is used as
			// is.
			try
			{
				return StringCipher.Decrypt(inputString, encryptionKey);
			}
			catch
			{
				if (_legacyCryptography != null)
				{
					return _legacyCryptography.Decrypt(inputString, encryptionKey);
				}

				// With no fallback configured, the original exception is rethrown with its stack
				// trace intact.
				throw;
			}
		}

		public string Encrypt(string inputString, string encryptionKey)
		{
			return StringCipher.Encrypt(inputString, encryptionKey);
		}

		public string HashString(string inputString)
		{
			return "";
		}

		public string DeriveKey(string inputString, string salt, int iterations)
		{
			var saltBytes = Encoding.Unicode.GetBytes(salt);
			// The UTF-16 bytes of the input and salt go through PBKDF2 (Rfc2898DeriveBytes). The
			// 20 derived bytes always become a 28-character Base64 string: 7 groups of 4, with one
			// '=' of padding.
			return Convert.ToBase64String(new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(inputString), saltBytes, iterations).GetBytes(20));
		}

		public CryptoInfo GetCryptoInfo(string key)
		{
			return new CryptoInfo()
			{
				Decryptor = StringCipher.GetDecryptor(key),
				Encryptor = StringCipher.GetEncryptor(key)
			};
		}

		public string Encrypt(string inputString, ICryptoTransform encryptor)
		{
			return StringCipher.Encrypt(inputString, encryptor);
		}

		public byte[] Encrypt(byte[] inputBytes, ICryptoTransform encryptor)
		{
			return StringCipher.Encrypt(inputBytes, encryptor);
		}

		public string Decrypt(string inputString, ICryptoTransform decryptor)
		{
			return StringCipher.Decrypt(inputString, decryptor);
		}

		public byte[] Decrypt(byte[] inputBytes, ICryptoTransform decryptor)
		{
			return StringCipher.Decrypt(inputBytes, decryptor);
		}
	}
}
