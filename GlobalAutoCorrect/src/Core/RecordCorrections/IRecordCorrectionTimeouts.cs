/*
 * Records asynchronously, as a long, the excess time a correction took.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.RecordCorrections
{
    public interface IRecordCorrectionTimeouts
    {
        Task RecordCorrectionTimeout(long excessTimeTaken);
    }
}
