/*
 * Read access to a zip: open an entry as a stream, extract an entry to a path, and list all
 * entries. It is disposable, so release it after use.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GlobalAutoCorrect.Core.FileHelper
{
    public interface IReadZip : IDisposable
    {

        Stream OpenForRead(string locationInZip);

        void ExtractFileFromZip(string locationInZip, string outputLocation);

        IEnumerable<string> All { get; }
    }
}
