/*
 * Provides ICryptoTransform instances for decrypting and for encrypting.
 */
using System.Security.Cryptography;

namespace GlobalAutoCorrect.Core.Storage
{
    public interface IEncryptionServices
    {
        ICryptoTransform Decrypt { get; }

        ICryptoTransform Encrypt { get; }
    }
}
