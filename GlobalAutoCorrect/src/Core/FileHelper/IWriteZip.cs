/*
 * A disposable zip writer that copies a stream into a named entry asynchronously.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.FileHelper {
    public interface IWriteZip : IDisposable
    {
        Task CopyToZip(Stream source, string location);
    }
}
