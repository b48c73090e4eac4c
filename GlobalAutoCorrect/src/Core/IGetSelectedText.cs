/*
 * Asynchronously captures the current selection as an ISelectedText.
 */
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core
{
    public interface IGetSelectedText
    {
        Task<ISelectedText> GetSelection();
    }
}
