using UnityEngine.Purchasing.Security;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Tournaments
{
    /// <summary>
    /// Builds a GET url whose args are XORed with a key derived from the tangle data plus a fresh
    /// GUID. A hash of the double-XORed args and the GUID itself ride along as parameters.
    /// </summary>
    public static class Craptography
    {
        public static string Query(string prefix, Dictionary<string, string> args)
        {
            //step 1: create a random string. this will be our wonk.
            string wonk = Guid.NewGuid().ToString();

            //step 2: create a hash from the tangle and wonk. then use it as a key with the request query.
            string key = Hash(BitConverter.ToString(GooglePlayTangle.Data()) + wonk);

            //step 3: take the request query: "{name=value}, {name=value}, ..." and xor it with the new key
            StringBuilder url = new StringBuilder(prefix);
            StringBuilder queryBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> keyPair in args)
            {
                // Pairs are joined as a=1,b=2 with no escaping of keys or values.
                queryBuilder.Append(",");
                queryBuilder.Append(keyPair.Key);
                queryBuilder.Append("=");
                queryBuilder.Append(keyPair.Value);
            }

            // Drops the leading comma. An empty args dictionary leaves nothing to remove, and
            // Remove throws ArgumentOutOfRangeException.
            queryBuilder.Remove(0, 1);
            string cryptedQuery = XOR(queryBuilder.ToString(), key);

            //step 4: take the encrypted string and use it as the "args" parameter in the url.
            string argsParam = Uri.EscapeDataString(cryptedQuery);
            url.Append("?args=");
            url.Append(argsParam);

            //step 5: take the encrpyted string, and xor it with the reverse of the key.
            string doubleCryptedQuery = XOR(cryptedQuery, Reverse(key));

            //step 6: create a hash from the string that we just xor'd.
            string hash = Hash(doubleCryptedQuery);
            url.Append("&hash=");
            url.Append(hash);

            //step 7: attach the wonk to the end
            url.Append("&wonk=");
            url.Append(wonk);

            return url.ToString();
        }

        private static string Reverse(string s)
        {
            var charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Returns 128 uppercase hex chars of SHA-512 with the dashes stripped. Null or empty text
        /// gives an empty string.
        /// </summary>
        private static string Hash(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            using (var sha512 = new SHA512Managed())
            {
                byte[] textBytes = Encoding.UTF8.GetBytes(text);
                byte[] hash = sha512.ComputeHash(textBytes);
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// The key repeats by index. An empty key makes the modulo throw DivideByZeroException.
        /// </summary>
        private static string XOR(string text, string key)
        {
            var result = new StringBuilder();
            for (int c = 0; c < text.Length; c++)
            {
                result.Append((char)((uint)text[c] ^ key[c % key.Length]));
            }
            return result.ToString();
        }
    }
}
