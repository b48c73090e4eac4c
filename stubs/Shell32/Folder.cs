// Stand-in for the COM interop assembly of the Windows shell (Shell32): the folder type that Shell.Application's
// NameSpace returns.
namespace Shell32
{
    public interface Folder
    {
    }
}
