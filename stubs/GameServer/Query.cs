// Stand-in for the game's own server: reads the query the client's Craptography.Query builds.
// "args" holds "name=value,name=value" XORed with SHA-512(hex tangle + wonk) as uppercase hex;
// "hash" is SHA-512 of args XORed once more with that key reversed; "wonk" is the client's random string.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public static class Query
    {
        /// <summary>
        /// The arguments of a request target such as "/tournament?args=..&amp;hash=..&amp;wonk=..",
        /// or null when a part is missing or the hash does not match.
        /// </summary>
        public static Dictionary<string, string> Decode(string rawUrl, byte[] tangle)
        {
            var parameters = new Dictionary<string, string>();
            var start = rawUrl.IndexOf('?');
            if (start < 0)
                return null;
            foreach (var part in rawUrl.Substring(start + 1).Split('&'))
            {
                var equals = part.IndexOf('=');
                if (equals > 0)
                    parameters[part.Substring(0, equals)] = Uri.UnescapeDataString(part.Substring(equals + 1));
            }
            string crypted, hash, wonk;
            if (!parameters.TryGetValue("args", out crypted) || !parameters.TryGetValue("hash", out hash)
                || !parameters.TryGetValue("wonk", out wonk))
                return null;

            var key = Hash(BitConverter.ToString(tangle) + wonk);
            var reversed = key.ToCharArray();
            Array.Reverse(reversed);
            if (!string.Equals(Hash(Xor(crypted, new string(reversed))), hash, StringComparison.OrdinalIgnoreCase))
                return null;

            // A value may itself hold a comma (a player's name); a piece with no "=" belongs to the value before it.
            var args = new Dictionary<string, string>();
            string last = null;
            foreach (var pair in Xor(crypted, key).Split(','))
            {
                var equals = pair.IndexOf('=');
                if (equals < 0 && last != null)
                    args[last] += "," + pair;
                else if (equals >= 0)
                    args[last = pair.Substring(0, equals)] = pair.Substring(equals + 1);
            }
            return args;
        }

        static string Hash(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes(text)));
        }

        static string Xor(string text, string key)
        {
            var result = new StringBuilder(text.Length);
            for (var c = 0; c < text.Length; c++)
                result.Append((char)(text[c] ^ key[c % key.Length]));
            return result.ToString();
        }
    }
}
