using System;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Represents information extracted from a certificate
    /// </summary>
    public class CertificateInformation
    {
        /// <summary>
        /// The Subject
        /// </summary>
        public string Subject { get; private set; }
        /// <summary>
        /// The hashed and Base64 encoded information of the PublicKey
        /// </summary>
        public string PublicKey { get; private set; }

        /// <summary>
        /// Holds information extracted from a certificate
        /// </summary>
        /// <param name="subject">Subject.</param>
        /// <param name="publicKey">Public key.</param>
        public CertificateInformation(string subject, string publicKey)
        {

            // A null subject becomes empty so ToLower cannot throw; lowering makes later subject
            // comparisons case-insensitive.
            if (subject == null) { subject = ""; }
            Subject = subject.ToLower();

            if (publicKey == null) { publicKey = ""; }
            // Lowercasing and dropping spaces lets keys match however they were written, e.g. "AB
            // CD" and "abcd" both become "abcd".
            PublicKey = publicKey.ToLower().Replace(" ", "");
        }
    }
}
