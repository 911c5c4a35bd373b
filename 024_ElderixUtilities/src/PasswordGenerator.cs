using System;
using System.Security.Cryptography;
using System.Text;

namespace Elderix.Utilities
{
    /// <summary>
    /// Makes random passwords from letters and digits that cannot be mistaken for each other.
    /// </summary>
    public static class PasswordGenerator
    {
        private const string Characters = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        /// <summary>
        /// A random password of the given length, drawn with a cryptographic random generator.
        /// </summary>
        /// <param name="length">Number of characters (at least 1)</param>
        public static string CreateRandomPassword(int length)
        {
            if (length < 1)
                throw new ArgumentOutOfRangeException("length", "A password needs at least one character");
            var password = new StringBuilder(length);
            var buffer = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                while (password.Length < length)
                {
                    random.GetBytes(buffer);
                    password.Append(Characters[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)Characters.Length)]);
                }
            }
            return password.ToString();
        }
    }
}
