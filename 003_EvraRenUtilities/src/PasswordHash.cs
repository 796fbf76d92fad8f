/*
 * Derives PBKDF2 password hashes with a fresh random salt and checks passwords against them.
 * CreateHash stores Base64 salt and Base64 hash joined by a semicolon; ValidatePassword splits
 * that string, rederives with the same salt and iteration count, and compares.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EvraRen.Utilities
{
    // Ereferencováno z https://crackstation.net/hashing-security.htm
    public static class PasswordHash
    {
        const int SaltSize = 24;
        const int HashSize = 24;
        const int Pbkdf2Iterations = 100;
        const char Separator = ';';

        public static string CreateHash(string password)
        {
            using(var csprng = new RNGCryptoServiceProvider())
            {
                // Generate a random salt
                var salt = new byte[SaltSize];
                csprng.GetBytes(salt);

                var hash = Pbkdf2(password, salt, Pbkdf2Iterations, HashSize);

                // format: salt;hash
                return Convert.ToBase64String(salt) + Separator + Convert.ToBase64String(hash);
            }
        }

        public static bool ValidatePassword(string password, string correctHash)
        {
            // Base64 output never contains a semicolon, so the first separator divides salt from
            // hash.
            if (!correctHash.Contains(Separator)) throw new ArgumentException("Incorrect hash format!", nameof(correctHash));

            // Extract the parameters from the hash
            char[] delimiter = new[] { Separator };
            string[] split = correctHash.Split(delimiter);

            byte[] salt = Convert.FromBase64String(split[0]);
            byte[] hash = Convert.FromBase64String(split[1]);

            // The derived length follows the stored hash, so a stored hash of any length is
            // checked at its own length.
            byte[] testHash = Pbkdf2(password, salt, Pbkdf2Iterations, hash.Length);

            return SlowEquals(hash, testHash);
        }

        private static bool SlowEquals(byte[] a, byte[] b)
        {
            // Lengths seed diff and every byte pair is ORed in without early exit, so timing does
            // not reveal where the first mismatch is.
            uint diff = (uint)a.Length ^ (uint)b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
                diff |= (uint)a[i] ^ (uint)b[i];
            return diff == 0;
        }

        private static byte[] Pbkdf2(string password, byte[] salt, int iterations, int hashLenth)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt))
            {
                pbkdf2.IterationCount = iterations;
                return pbkdf2.GetBytes(hashLenth);
            }
        }
    }
}
