/*
 * Decides whether a signed installer file is acceptable by combining three checks: the signer
 * certificate's subject must begin with one of the accepted prefixes, its chain must build with no
 * errors except time invalidity, and WinVerifyTrust must confirm that the file's contents still
 * match its signature. CheckCertificateOnMsi reads the certificate from the file's embedded
 * signature and returns false if the file is missing or no certificate can be read. The chain
 * result is computed before the short-circuiting && so chain building always runs, while the
 * native signature check runs only when the subject and chain both pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace GlobalAutoCorrect.Core.Certificate
{
    internal class CertificateVerification : ICertificateVerification
    {
        /// <summary>
        /// Matched as case-insensitive prefixes of the full subject string, so a subject that
        /// continues after the common name with further fields still matches.
        /// </summary>
        public static string[] AcceptableSubjects = { "CN=SolnoLio Ltd", "CN=Jalnetro ltd" };

        private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        /// <summary>
        /// These three values fill WinTrustData: no UI is shown, no revocation checking is done,
        /// and the union field holds a pointer to a WinTrustFileInfo.
        /// </summary>
        private const uint UiNone = 2;
        private const uint RevokeNone = 0;
        private const uint ChoiceFile = 1;
        private const int CertificateExpired = unchecked((int)0x800B0101);

        public bool CheckCertificateOnMsi(string filePath)
        {
            if (!File.Exists(filePath)) { return false; }

            X509Certificate2 cert;
            try
            {
                // Any failure to read a signature, such as an unsigned file, becomes a false
                // result instead of an exception.
                cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
            }
            catch (System.Exception)
            {
                return false;
            }

            var chainValid = CheckCertificateChainTrusted(cert);

            return CheckCertificateSubject(cert) && chainValid && CheckSignatureIntact(filePath);
        }

        public bool CheckSignatureIntact(string filePath)
        {
            // WinTrustData.File takes a pointer, so the file-info struct is copied into this
            // unmanaged buffer.
            var fileInfoPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                // The buffer is newly allocated, so there is no old structure to free; the path
                // string is marshalled into native memory that DestroyStructure releases later.
                Marshal.StructureToPtr(new WinTrustFileInfo { StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo)), FilePath = filePath }, fileInfoPointer, false);
                var data = new WinTrustData
                {
                    StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData)),
                    UiChoice = UiNone,
                    RevocationChecks = RevokeNone,
                    UnionChoice = ChoiceFile,
                    File = fileInfoPointer
                };

                // The file's contents must match its signature; time invalidity is accepted, as in the chain check
                var result = WinVerifyTrust(new IntPtr(-1), GenericVerifyV2, ref data);
                // Any other result, such as an unsigned or altered file, returns false.
                return result == 0 || result == CertificateExpired;
            }
            finally
            {
                // Frees the native copy of FilePath held inside the buffer; it must run before
                // FreeHGlobal, or that string would be leaked.
                Marshal.DestroyStructure(fileInfoPointer, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(fileInfoPointer);
            }
        }

        public bool CheckCertificateChainTrusted(X509Certificate2 cert)
        {
            var chain = new X509Chain();
            {
                // The bool returned by Build is ignored; trust is judged only from ChainStatus
                // below.
                chain.Build(cert);
            }

            // If there are any chain errors, sans time invalidity, then the chain is not trusted
            return !chain.ChainStatus
                .Where(sc => sc.Status != X509ChainStatusFlags.NotTimeValid && sc.Status != X509ChainStatusFlags.NoError)
                .Any();
        }

        public bool CheckCertificateSubject(X509Certificate2 cert)
        {
            // A null certificate or subject yields false through the ?? operator instead of
            // throwing.
            return AcceptableSubjects.Any(str => cert?.Subject?.StartsWith(str, System.StringComparison.InvariantCultureIgnoreCase) ?? false);
        }

        /// <summary>
        /// The Guid is passed to the native function as a pointer because of LPStruct.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr window, [MarshalAs(UnmanagedType.LPStruct)] Guid action, ref WinTrustData data);

        /// <summary>
        /// Field order and sequential layout mirror the native file-info structure; StructSize
        /// tells the native side which layout it receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public uint StructSize;
            public string FilePath;
            public IntPtr File;
            public IntPtr KnownSubject;
        }

        /// <summary>
        /// Must keep the native field order; only the size, UI, revocation, union choice and file
        /// pointer are set, and the rest stay zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustData
        {
            public uint StructSize;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public uint UiChoice;
            public uint RevocationChecks;
            public uint UnionChoice;
            public IntPtr File;
            public uint StateAction;
            public IntPtr StateData;
            public IntPtr UrlReference;
            public uint ProvFlags;
            public uint UiContext;
            public IntPtr SignatureSettings;
        }
    }
}
