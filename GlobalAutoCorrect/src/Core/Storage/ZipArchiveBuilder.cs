namespace GlobalAutoCorrect.Core.Storage
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Security.Cryptography;

    /// <summary>
    /// Simple class to facilitate building a Zip archive
    /// </summary>
    public class ZipArchiveBuilder : IZipBuilder
    {
        private ZipArchive archive;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZipArchiveBuilder"/> class.
        /// </summary>
        /// <param name="filename">Name of file</param>
        public ZipArchiveBuilder(string filename)
        {
            this.archive = System.IO.Compression.ZipFile.Open(filename, System.IO.Compression.ZipArchiveMode.Create);
        }

        /// <summary>
        /// Add stream to archive
        /// </summary>
        /// <param name="source">Stream source</param>
        /// <param name="targetName">Target name to file</param>
        /// <returns>IZipBuilder</returns>
        public IZipBuilder AddStream(Stream source, string targetName)
        {
            var entry = this.archive.CreateEntry(targetName);

            using (var entryStream = entry.Open())
            {
                source.CopyTo(entryStream);
            }

            return this;
        }

        /// <summary>
        /// As complete so dispose of the archive to flush contents to disk
        /// </summary>
        public void Complete()
        {
            this.archive.Dispose();
        }     
    }

    /// <summary>
    /// Crypto wrapper for <see cref="IZipBuilder"/>
    /// </summary>
    public class CryptoZipArchiveBuilder : IZipBuilder
    {
        private readonly IEncryptionServices encryptionServices;
        private readonly IZipBuilder zipBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="CryptoZipArchiveBuilder"/> class.
        /// </summary>
        /// <param name="encryptionServices">Encryption service</param>
        /// <param name="zipBuilder">IZipBuilder</param>
        public CryptoZipArchiveBuilder(IEncryptionServices encryptionServices, IZipBuilder zipBuilder)
        {
            if (encryptionServices == null)
            {
                throw new ArgumentNullException(nameof(encryptionServices));
            }

            if (zipBuilder == null)
            {
                throw new ArgumentNullException(nameof(zipBuilder));
            }

            this.encryptionServices = encryptionServices;
            this.zipBuilder = zipBuilder;
        }

        /// <summary>
        /// Add stream to archive
        /// </summary>
        /// <param name="source">Stream source</param>
        /// <param name="targetName">Target name to file</param>
        /// <returns>IZipBuilder</returns>
        public IZipBuilder AddStream(Stream source, string targetName)
        {
            using (var cryptoStream = new CryptoStream(source, this.encryptionServices.Encrypt, CryptoStreamMode.Read))
            {
                this.zipBuilder.AddStream(cryptoStream, targetName);
            }

            return this;
        }

        /// <summary>
        /// As complete so dispose of the archive to flush contents to disk
        /// </summary>
        public void Complete()
        {
            this.zipBuilder.Complete();
        }        
    }

    /// <summary>
    /// Password based AES encryption services
    /// </summary>
    public class PasswordBasedAESEncryption : IEncryptionServices
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordBasedAESEncryption"/> class.
        /// </summary>
        /// <param name="password">Password the key is derived from</param>
        public PasswordBasedAESEncryption(string password)
        {
            var aes = new AesManaged();
            var passwordDeriveBytes = new PasswordDeriveBytes(password, new byte[32]);
            var derivationIv = new byte[8];
            byte[] key;
            try
            {
                key = passwordDeriveBytes.CryptDeriveKey("RC2", "SHA1", 128, derivationIv);
            }
            catch (NotSupportedException)
            {
                // Mono has no CryptoAPI: derive the key as it does, from the SHA-1 of the password alone.
                key = new byte[16];
                Array.Copy(SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(password)), key, 16);
            }

            this.Decrypt = aes.CreateDecryptor(key, new byte[16]);
            this.Encrypt = aes.CreateEncryptor(key, new byte[16]);
        }

        /// <summary>
        /// Gets the decryption transform
        /// </summary>
        public ICryptoTransform Decrypt { get; }

        /// <summary>
        /// Gets the encryption transform
        /// </summary>
        public ICryptoTransform Encrypt { get; }
    }
}
