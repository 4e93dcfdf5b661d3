/*
 * Encrypts strings and bytes. PasswordDeriveBytes stretches a passphrase, with no salt, into a
 * 16-byte key (keysize 128 / 8), and Rijndael in CBC mode with PKCS7 padding uses a fixed IV from
 * GetVBytes. Strings travel as UTF-8 bytes and come back as Base64, and all byte work goes through
 * InMemoryTransform. Because neither the derivation nor the IV varies, the same passphrase always
 * produces matching transforms, so the encryptor and decryptor can be built separately.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace iTimeKeep.Client.Services
{
	public static class StringCipher
	{
		// Derive byte arrays from strings
		public static ICryptoTransform GetEncryptor(string passPhrase)
		{
			var derivedKeyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(keysize / 8);
			var aesParams = new RijndaelManaged
			{
                Mode = CipherMode.CBC,
				Padding = PaddingMode.PKCS7,
			};
			// GetDecryptor calls GetVBytes() with its default adjustment, also -2, so both sides
			// get the same IV bytes. Changing one adjustment without the other makes decryption
			// fail.
			return aesParams.CreateEncryptor(derivedKeyBytes, GetVBytes(-2));
		}

		public static string Encrypt(string plainText, ICryptoTransform encryptor)
		{
			var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
			return Convert.ToBase64String(Encrypt(plainTextBytes, encryptor));
		}

		public static byte[] Encrypt(byte[] inputBytes, ICryptoTransform encryptor)
		{
			return InMemoryTransform(inputBytes, encryptor);
		}

		public static string Encrypt(string plainText, string passPhrase)
		{
			return Encrypt(plainText, GetEncryptor(passPhrase));
		}

		public static ICryptoTransform GetDecryptor(string passPhrase)
		{
			var derivedKeyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(keysize / 8);
            return new RijndaelManaged()
			{
				Mode = CipherMode.CBC,
				Padding = PaddingMode.PKCS7
			}.CreateDecryptor(derivedKeyBytes, GetVBytes());
		}

		public static string Decrypt(string cipherText, ICryptoTransform decryptor)
		{
			var plainTextBytes = Decrypt(Convert.FromBase64String(cipherText), decryptor);
			return Encoding.UTF8.GetString(plainTextBytes, 0, plainTextBytes.Length);

		}

		public static byte[] Decrypt(byte[] inputBytes, ICryptoTransform decryptor)
		{
			return InMemoryTransform(inputBytes, decryptor);
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			return Decrypt(cipherText, GetDecryptor(passPhrase));
		}

		private static byte[] InMemoryTransform(byte[] inputBytes, ICryptoTransform transform)
		{
			using (var memoryStream = new MemoryStream())
			{
				using (var cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
				{
					cryptoStream.Write(inputBytes, 0, inputBytes.Length);
					// FlushFinalBlock pads and writes the last block; without it the final bytes
					// would be missing from the output. ToArray is read before the streams are
					// disposed.
					cryptoStream.FlushFinalBlock();

					return memoryStream.ToArray();
				}
			}
		}
		private static byte[] GetVBytes(int adjustment = -2)
		{
			return Encoding.ASCII.GetBytes("tu" + (91 + adjustment) + "geji" + (5 + adjustment) + "40t89u2");
		}
		/// <summary>
		/// Measured in bits; divided by 8 it gives the 16-byte key length.
		/// </summary>
		private static int keysize = 128;
	}
}
