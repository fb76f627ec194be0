using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace KeyUtilities
{
    /// <summary>
    /// AES-256-CBC on text. The key is the SHA-256 of a key string (the library's own one when
    /// none is given); the output is Base64 of the 16-byte IV followed by the cipher text.
    /// </summary>
    public class Aes
    {
        private const string DefaultKey = "KeyUtilities.Aes";

        private readonly byte[] _key;

        private Aes(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                _key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }

        public static Aes CreateAESEncryptionObject()
        {
            return new Aes(DefaultKey);
        }

        public static Aes CreateAESEncryptionObject(string key)
        {
            return new Aes(key);
        }

        public string Encrypt(string plainText)
        {
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = _key;
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                    Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                    return Convert.ToBase64String(all);
                }
            }
        }

        /// <summary>
        /// Throws when the text was not encrypted with this key.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            byte[] all = Convert.FromBase64String(cipherText.Trim());
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = _key;
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
                }
            }
        }

        /// <summary>
        /// Decrypts a file written with the library's own key.
        /// </summary>
        public static string GetDecryptedContent(string path)
        {
            return CreateAESEncryptionObject().Decrypt(File.ReadAllText(path));
        }

        public static string GetDecryptedContent(string path, string key)
        {
            return CreateAESEncryptionObject(key).Decrypt(File.ReadAllText(path));
        }
    }

    /// <summary>
    /// RSA with the key pair of the machine's "KeyUtilities" key container.
    /// </summary>
    public static class Rsa
    {
        private const string KeyContainer = "KeyUtilities";

        /// <summary>
        /// The file holds one Base64 block of OAEP cipher text per line; the blocks' plain texts
        /// are joined.
        /// </summary>
        public static void DecryptFileToString(string path, ref string text)
        {
            CspParameters csp = new CspParameters();
            csp.KeyContainerName = KeyContainer;
            csp.Flags = CspProviderFlags.UseMachineKeyStore;
            StringBuilder sb = new StringBuilder();
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csp))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.Trim().Length > 0)
                    {
                        sb.Append(Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(line.Trim()), true)));
                    }
                }
            }
            text = sb.ToString();
        }
    }
}
