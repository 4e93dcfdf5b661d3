/*
 * Carries the encryptor and decryptor that GetCryptoInfo builds from one key.
 */
using System.Security.Cryptography;

namespace iTimeKeep.Client.Services
{
	public class CryptoInfo
	{
		public ICryptoTransform Encryptor
		{
			get; set;
		}


		public ICryptoTransform Decryptor
		{
			get; set;
		}
	}
}
