/*
 * Checks the certificate on an MSI file at the given path.
 */
namespace GlobalAutoCorrect.Core.Certificate
{
    public interface ICertificateVerification
    {
        bool CheckCertificateOnMsi(string path);
    }
}
