/*
 * Starts activation asynchronously and accepts an error message for an invalid licence type.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Activation
{
    public interface IActivation
    {
        Task Activate();

         void InvalidLicenseType(string errorMsg);
    }
}
