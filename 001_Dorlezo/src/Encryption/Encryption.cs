using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace NordeVex.Encryption
{
    /// <summary>
    /// An encrypted string store over PlayerPrefs: each value is AES encrypted with a key made from
    /// the token's SHA-256 and a fresh IV, and kept as base64 under its plain key. The token must
    /// be set before anything is written or read.
    /// </summary>
    public static class Encryption
    {
        private static byte[] token_key;

        public static void SetToken(string token)
        {
            using (var sha = SHA256.Create())
                token_key = sha.ComputeHash(Encoding.UTF8.GetBytes(token));
        }

        public static void WriteEncrypted(string key, string value)
        {
            using (var aes = CreateAes())
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value ?? string.Empty);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] stored = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(stored, 0);
                cipher.CopyTo(stored, aes.IV.Length);
                PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
            }
        }

        /// <summary>
        /// The value under the key converted to T (bools are stored as "True"/"False"), or the
        /// default when the key is absent.
        /// </summary>
        public static T ReadEncrypted<T>(string key, T defaultValue = default(T))
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;

            string value;
            using (var aes = CreateAes())
            {
                byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key));
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(stored, iv, iv.Length);
                aes.IV = iv;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(stored, iv.Length, stored.Length - iv.Length);
                value = Encoding.UTF8.GetString(plain);
            }
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        private static Aes CreateAes()
        {
            if (token_key == null)
                throw new InvalidOperationException("Encryption token not set");
            var aes = Aes.Create();
            aes.Key = token_key;
            return aes;
        }
    }
}
