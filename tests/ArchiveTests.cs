using System;
using System.IO;
using System.Text;
using GlobalAutoCorrect.Core.Storage;
using Xunit;

namespace Tests
{
    public class ArchiveTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EncryptedArchiveReadsBackOnlyWithItsPassword()
        {
            var path = Path.Combine(folder, "archive.zip");
            var text = "Corrections to keep safe.";
            new CryptoZipArchiveBuilder(new PasswordBasedAESEncryption("secret"), new ZipArchiveBuilder(path))
                .AddStream(new MemoryStream(Encoding.UTF8.GetBytes(text)), "notes.txt")
                .Complete();

            using (var zip = new CryptoZip(new ExtractOnlyArchive(path), new PasswordBasedAESEncryption("secret")))
            using (var reader = new StreamReader(zip.OpenForRead("notes.txt")))
            {
                Assert.Equal(new[] { "notes.txt" }, zip.All);
                Assert.Equal(text, reader.ReadToEnd());
            }

            using (var zip = new ExtractOnlyArchive(path))
            using (var reader = new StreamReader(zip.OpenForRead("notes.txt")))
            {
                Assert.NotEqual(text, reader.ReadToEnd());
            }
        }
    }
}
