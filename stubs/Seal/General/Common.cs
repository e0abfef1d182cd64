// Stand-in for the Seal utility library (Seal.General.Common): recipient display names and
// string encryption (AES-256 with an HMAC, keyed by a pass phrase).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Seal.General
{
    public static class Common
    {
        private static readonly Regex MailInText = new Regex(@"[^\s<>""',;:()\[\]]+@[^\s<>""',;:()\[\]]+");

        /// <summary>
        /// The text to hand to Recipients.Add for a name and an address: "name &lt;mail&gt;" (the name
        /// quoted when it holds a separator), only the address when the name is empty or the same
        /// as the address, only the name when there is no address, null when both are empty.
        /// buried receives an address found inside the name text, else null.
        /// </summary>
        public static string BuildDisplayName(string name, string mail, ref string buried)
        {
            buried = null;
            name = name?.Trim();
            mail = mail?.Trim();
            if (!string.IsNullOrEmpty(name))
            {
                Match m = MailInText.Match(name);
                if (m.Success)
                {
                    buried = m.Value;
                }
            }
            if (string.IsNullOrEmpty(mail))
            {
                return string.IsNullOrEmpty(name) ? null : name;
            }
            if (string.IsNullOrEmpty(name) || string.Equals(name, mail, StringComparison.OrdinalIgnoreCase))
            {
                return mail;
            }
            if (name.IndexOfAny(new[] { ',', ';', '<', '>', '@', '"', '(', ')', '[', ']', ':' }) >= 0)
            {
                name = "\"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }
            return name + " <" + mail + ">";
        }

        private const int SaltSize = 16;
        private const int MacSize = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// Encrypts text with AES-256-CBC under a key derived from the key string (PBKDF2 with a
        /// random salt) and appends an HMAC-SHA256. Result: base64 of salt|iv|cipher|mac.
        /// Null text or an empty key gives null.
        /// </summary>
        public static string EncryptString(string text, string key)
        {
            if (text == null || string.IsNullOrEmpty(key))
            {
                return null;
            }
            byte[] salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            byte[] aesKey, macKey;
            DeriveKeys(key, salt, out aesKey, out macKey);
            using (var aes = Aes.Create())
            {
                aes.Key = aesKey;
                aes.GenerateIV();
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher;
                using (var enc = aes.CreateEncryptor())
                {
                    cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                }
                using (var ms = new MemoryStream())
                {
                    ms.Write(salt, 0, salt.Length);
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    ms.Write(cipher, 0, cipher.Length);
                    byte[] body = ms.ToArray();
                    byte[] mac;
                    using (var hmac = new HMACSHA256(macKey))
                    {
                        mac = hmac.ComputeHash(body);
                    }
                    ms.Write(mac, 0, mac.Length);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Reverses <see cref="EncryptString"/>. Returns null when the text is not such a value or
        /// the key is not the one it was encrypted with (the HMAC does not match).
        /// </summary>
        public static string DecryptString(string text, string key)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(key))
            {
                return null;
            }
            byte[] data;
            try
            {
                data = Convert.FromBase64String(text);
            }
            catch (FormatException)
            {
                return null;
            }
            const int ivSize = 16;
            if (data.Length < SaltSize + ivSize + 16 + MacSize)
            {
                return null;
            }
            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            byte[] aesKey, macKey;
            DeriveKeys(key, salt, out aesKey, out macKey);
            int bodyLength = data.Length - MacSize;
            byte[] expected;
            using (var hmac = new HMACSHA256(macKey))
            {
                expected = hmac.ComputeHash(data, 0, bodyLength);
            }
            int diff = 0;
            for (int i = 0; i < MacSize; i++)
            {
                diff |= expected[i] ^ data[bodyLength + i];
            }
            if (diff != 0)
            {
                return null;
            }
            byte[] iv = new byte[ivSize];
            Buffer.BlockCopy(data, SaltSize, iv, 0, ivSize);
            int cipherOffset = SaltSize + ivSize;
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = aesKey;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (var dec = aes.CreateDecryptor())
                    {
                        byte[] plain = dec.TransformFinalBlock(data, cipherOffset, bodyLength - cipherOffset);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static void DeriveKeys(string key, byte[] salt, out byte[] aesKey, out byte[] macKey)
        {
            using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(key), salt, Iterations))
            {
                aesKey = kdf.GetBytes(32);
                macKey = kdf.GetBytes(32);
            }
        }
    }
}
