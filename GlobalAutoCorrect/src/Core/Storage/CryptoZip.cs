/*
 * Wraps another zip reader so that entries opened for reading come back decrypted, while listing
 * and disposal pass straight through to the wrapped reader. Opening an entry feeds the inner entry
 * stream into a CryptoStream driven by the transform from the encryption services. Extraction to
 * disk is not offered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using GlobalAutoCorrect.Core.FileHelper;

namespace GlobalAutoCorrect.Core.Storage
{
    public class CryptoZip : IReadZip
    {
        private readonly IReadZip zip;
        private readonly IEncryptionServices encryptionServices;

        public CryptoZip(IReadZip zip, IEncryptionServices encryptionServices)
        {
            if (zip == null)
            {
                throw new ArgumentNullException(nameof(zip));
            }
            if (encryptionServices == null)
            {
                throw new ArgumentNullException(nameof(encryptionServices));
            }
            this.zip = zip;
            this.encryptionServices = encryptionServices;
        }

        public void Dispose()
        {
            zip.Dispose();
        }

        public Stream OpenForRead(string locationInZip)
        {
            // The returned CryptoStream owns the inner entry stream, so disposing it releases
            // both. It must be read in sequence, since a read-mode CryptoStream cannot seek.
            return new CryptoStream(zip.OpenForRead(locationInZip), encryptionServices.Decrypt, CryptoStreamMode.Read);
        }

        public void ExtractFileFromZip(string locationInZip, string outputLocation)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<string> All { get { return zip.All; } }
    }
}
