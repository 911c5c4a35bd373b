using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Elderix.Utilities
{
    /// <summary>
    /// Encrypts short texts (such as stored passwords) with a key text: AES-256 with a key derived
    /// from the key text and a random salt (PBKDF2), the salt and IV stored with the cipher text, all
    /// as one Base64 string. Decrypt takes the same key text.
    /// </summary>
    public static class Encryption
    {
        private const int SaltSize = 16;
        private const int Iterations = 10000;

        public static string Encrypt(string clearText, string key)
        {
            var salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);

            using (var aes = CreateAes(key, salt))
            {
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var clearBytes = Encoding.UTF8.GetBytes(clearText);
                        crypto.Write(clearBytes, 0, clearBytes.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws FormatException for text that is not Base64 and CryptographicException for a
        /// wrong key or damaged text.
        /// </summary>
        public static string Decrypt(string cipherText, string key)
        {
            var data = Convert.FromBase64String(cipherText);
            if (data.Length < SaltSize + 16)
                throw new CryptographicException("The encrypted text is too short.");

            var salt = new byte[SaltSize];
            Array.Copy(data, salt, SaltSize);
            using (var aes = CreateAes(key, salt))
            {
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                var offset = SaltSize + iv.Length;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var clearBytes = decryptor.TransformFinalBlock(data, offset, data.Length - offset);
                    return Encoding.UTF8.GetString(clearBytes);
                }
            }
        }

        private static Aes CreateAes(string key, byte[] salt)
        {
            var aes = Aes.Create();
            using (var derive = new Rfc2898DeriveBytes(key, salt, Iterations))
                aes.Key = derive.GetBytes(32);
            return aes;
        }
    }
}
