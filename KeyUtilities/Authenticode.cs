using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace KeyUtilities
{
    /// <summary>
    /// The code signature embedded in a program file (a PE image with an Authenticode signature).
    /// </summary>
    public static class Authenticode
    {
        /// <summary>
        /// True when the file's embedded signature is intact and the digest it signs is the digest
        /// of the file as it is now: the image without its checksum, its certificate table entry
        /// and the certificate table itself. A file changed after signing gives false.
        /// </summary>
        public static bool IsContentIntact(string fileName)
        {
            try
            {
                byte[] file = File.ReadAllBytes(fileName);
                int optionalHeader = BitConverter.ToInt32(file, 0x3C) + 24;
                int checksum = optionalHeader + 64;
                // The certificate table is data directory 4: 128 bytes into a PE32 optional
                // header, 144 into a PE32+ one.
                int tableEntry = optionalHeader + (BitConverter.ToUInt16(file, optionalHeader) == 0x20B ? 144 : 128);
                int table = BitConverter.ToInt32(file, tableEntry);
                int tableSize = BitConverter.ToInt32(file, tableEntry + 4);

                // WIN_CERTIFICATE: length, revision and type, then the PKCS#7 signed data.
                byte[] signed = new byte[BitConverter.ToInt32(file, table) - 8];
                Array.Copy(file, table + 8, signed, 0, signed.Length);
                SignedCms signature = new SignedCms();
                signature.Decode(signed);
                signature.CheckSignature(true);

                // The signed content ends with the file's digest, in the signer's algorithm.
                byte[] content = signature.ContentInfo.Content;
                using (HashAlgorithm hash = HashAlgorithm.Create(signature.SignerInfos[0].DigestAlgorithm.FriendlyName))
                {
                    hash.TransformBlock(file, 0, checksum, null, 0);
                    hash.TransformBlock(file, checksum + 4, tableEntry - checksum - 4, null, 0);
                    hash.TransformBlock(file, tableEntry + 8, table - tableEntry - 8, null, 0);
                    hash.TransformFinalBlock(file, table + tableSize, file.Length - table - tableSize);
                    byte[] digest = hash.Hash;
                    for (int i = 0; i < digest.Length; i++)
                    {
                        if (content[content.Length - digest.Length + i] != digest[i])
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
