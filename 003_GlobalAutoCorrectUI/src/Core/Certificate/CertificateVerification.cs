using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace GlobalAutoCorrect.Core.Certificate
{
    internal class CertificateVerification : ICertificateVerification
    {
        public static string[] AcceptableSubjects = { "CN=SolnoLio Ltd", "CN=Jalnetro ltd" };

        public bool CheckCertificateOnMsi(string filePath)
        {
            if (!File.Exists(filePath)) { return false; }

            X509Certificate2 cert;
            try
            {
                cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
            }
            catch (System.Exception)
            {
                return false;
            }

            var chainValid = CheckCertificateChainTrusted(cert);

            return CheckCertificateSubject(cert) && chainValid;
        }

        public bool CheckCertificateChainTrusted(X509Certificate2 cert)
        {
            var chain = new X509Chain();
            {
                chain.Build(cert);
            }

            // If there are any chain errors, sans time invalidity, then the chain is not trusted
            return !chain.ChainStatus
                .Where(sc => sc.Status != X509ChainStatusFlags.NotTimeValid && sc.Status != X509ChainStatusFlags.NoError)
                .Any();
        }

        public bool CheckCertificateSubject(X509Certificate2 cert)
        {
            return AcceptableSubjects.Any(str => cert?.Subject?.StartsWith(str, System.StringComparison.InvariantCultureIgnoreCase) ?? false);
        }
    }
}
