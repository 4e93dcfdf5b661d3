using System.Security.Cryptography;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// String overloads use UTF-8 text and Base64 ciphertext, so Decrypt takes a string that
    /// Encrypt produced.
    /// </summary>
    public interface ICryptography
    {
        /// <summary>
        /// UTF8 Encodes the input string and encrypts with the key
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="encryptionKey"></param>
        /// <returns>base64 encrypted string</returns>
        string Encrypt(string inputString, string encryptionKey);

        /// <summary>
        /// UTF8 Decodes the input string and decrypts with the key
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="encryptionKey"></param>
        /// <returns>decrypted string</returns>
        string Decrypt(string inputString, string encryptionKey);
        /// <summary>
        /// One-way; the hash cannot be turned back into the input.
        /// </summary>
        string HashString(string inputString);

        /// <summary>
        /// Generates a deterministic key from a string password using the PBKDF2 algorithm. Should not be used for passwords.
        /// </summary>
        /// <param name="inputString">the data to be used for the key</param>
        /// <param name="salt">random data</param>
        /// <param name="iterations">the number of rounds to hash</param>
        /// <returns>base64 encrypted key</returns>
        string DeriveKey(string inputString, string salt, int iterations);

        /// <summary>
        /// Gives the settings tied to a key for use with the transform overloads.
        /// </summary>
        CryptoInfo GetCryptoInfo(string key);

        /// <summary>
        /// UTF8 Encodes the input string and encrypts with the key
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="encryptor"></param>
        /// <returns>base64 encrypted string</returns>
        string Encrypt(string inputString, ICryptoTransform encryptor);

        /// <summary>
        /// encrypts the bytes with the key
        /// </summary>
        /// <param name="inputBytes"></param>
        /// <param name="encryptor"></param>
        /// <returns>encrypted bytes</returns>
        byte[] Encrypt(byte[] inputBytes, ICryptoTransform encryptor);

        /// <summary>
        /// UTF8 Decodes the input string and decrypts with the key
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="decryptor"></param>
        /// <returns>decrypted string</returns>
        string Decrypt(string inputString, ICryptoTransform decryptor);

        /// <summary>
        /// Decrypts the bytes with the key
        /// </summary>
        /// <param name="inputBytes"></param>
        /// <param name="decryptor"></param>
        /// <returns>decrypted bytes</returns>
        byte[] Decrypt(byte[] inputBytes, ICryptoTransform decryptor);
    }
}
