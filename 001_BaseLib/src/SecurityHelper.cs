/*
 * Computes a hex digest of a string's UTF-8 bytes, using SHA256 in upper case unless another
 * algorithm name and letter case are given.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Base_Lib
{
    public static class SecurityHelper
    {
        private static readonly string algorithm = "SHA256";

        public static string HashIt(string input)
        {
            return HashIt(input, algorithm, true);
        }

        public static string HashIt(string input, string algorithm, bool upperCase)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (String.IsNullOrEmpty(algorithm))
                throw new ArgumentNullException("algorithm");

            var hasher = (HashAlgorithm)CryptoConfig.CreateFromName(algorithm);
            // BitConverter writes bytes as "AB-01-…", so removing the dashes leaves two hex digits
            // per byte, which gives 64 characters for SHA256's 32 bytes.
            var result = BitConverter.ToString(hasher.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");

            return upperCase ? result.ToUpper() : result.ToLower();
        }
    }
}
