using System;
using System.Security.Cryptography;
using System.Text;

namespace Elderix.Utilities
{
    /// <summary>
    /// Makes random passwords from letters and digits that cannot be mistaken for one another.
    /// </summary>
    public static class PasswordGenerator
    {
        private const string Characters = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        /// <summary>
        /// A password of the given length (at least 1), drawn from a cryptographic random source.
        /// </summary>
        public static string CreateRandomPassword(int length)
        {
            length = Math.Max(1, length);
            var bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            var password = new StringBuilder(length);
            foreach (byte b in bytes)
            {
                password.Append(Characters[b % Characters.Length]);
            }

            return password.ToString();
        }
    }
}
