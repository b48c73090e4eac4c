/*
 * Reads a zip file on disk through the Ionic ZipFile type: it opens an entry as a stream, extracts
 * an entry to a folder, or lists entry names. The archive is loaded once in the constructor and
 * held until disposal.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using GlobalAutoCorrect.Core.FileHelper;

namespace GlobalAutoCorrect.Core.Storage
{
    class ExtractOnlyArchive : IReadZip
    {
        private readonly ZipFile zip;

        /// <summary>
        /// When no file exists at the path, zip stays null, and only Dispose copes with that.
        /// </summary>
        public ExtractOnlyArchive(string pathToZip)
        {
            if (File.Exists(pathToZip))
            {
                zip = ZipFile.Read(pathToZip);
            }
        }

        public Stream OpenForRead(string locationInZip)
        {
            return zip[locationInZip].OpenReader();
        }

        public void ExtractFileFromZip(string locationInZip, string outputLocation)
        {
            // outputLocation is the base directory, and an existing file at the target is
            // overwritten without prompting.
            zip[locationInZip].Extract(outputLocation,ExtractExistingFileAction.OverwriteSilently);
        }

        public IEnumerable<string> All 
        { 
            get
            {
                return
                    zip.Entries.Select(e => e.FileName)
                    .ToList(); 
            }
        }

        public void Dispose()
        {
            zip?.Dispose();
        }
    }
}
