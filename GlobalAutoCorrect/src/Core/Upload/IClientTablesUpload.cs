/*
 * Uploads the client's tables in one asynchronous call.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Upload
{
    public interface IClientTablesUpload
    {
        Task UploadTables();
    }
}
