using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace MiteVel.Tests
{
    /// <summary>
    /// Signs program files with a code-signing certificate of the maker's name, trusted as a root
    /// while the test runs (openssl makes the certificate, osslsigncode signs).
    /// </summary>
    public sealed class CodeSigning : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sign" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly X509Certificate2 _certificate;

        public CodeSigning()
        {
            Programs.Run("sh", "-c \"openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=Sony-Test-Signer -addext extendedKeyUsage=codeSigning"
                + " -addext basicConstraints=CA:TRUE -keyout " + _folder + "/key.pem -out " + _folder + "/cert.pem 2>/dev/null\"");
            _certificate = new X509Certificate2(_folder + "/cert.pem");
            using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(_certificate);
            }
        }

        /// <summary>
        /// A signed copy of the file.
        /// </summary>
        public byte[] Sign(string file)
        {
            string signed = _folder + "/" + Guid.NewGuid().ToString("N") + ".exe";
            Programs.Run("osslsigncode", "sign -certs " + _folder + "/cert.pem -key " + _folder + "/key.pem -h sha256 -in \"" + file + "\" -out " + signed);
            return File.ReadAllBytes(signed);
        }

        /// <summary>
        /// A copy of a signed file with one letter of its DOS stub's text changed after signing.
        /// </summary>
        public static byte[] Altered(byte[] signed)
        {
            byte[] altered = (byte[])signed.Clone();
            altered[0x50] ^= 0x20;
            return altered;
        }

        public void Dispose()
        {
            using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(_certificate);
            }
            Directory.Delete(_folder, true);
        }
    }
}
