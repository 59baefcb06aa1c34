using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Jalsano.Framework
{
    public class BasePage : Page
    {
        public static void ShowAlertMessage(string message)
        {
            Page page = HttpContext.Current.Handler as Page;
            if (page != null)
            {
                // The message keeps its "\n" escapes so the alert shows line breaks.
                ScriptManager.RegisterStartupScript(page, page.GetType(), "Alert" + Guid.NewGuid().ToString("N"), "alert('" + message.Replace("'", "\\'") + "');", true);
            }
        }

        /// <summary>
        /// Encrypts a query-string value with the given key, or with the session's current key when
        /// the key is empty. The result is URL-safe.
        /// </summary>
        public static string Encrypt_Query_String_Others(string value, string key, bool isOthers = false)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(cipher).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        public static string Decrypt_Query_String_Others(string value, string key, bool isOthers = false)
        {
            string text = value.Replace('-', '+').Replace('_', '/');
            text = text.PadRight(text.Length + (4 - text.Length % 4) % 4, '=');
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                key = SecureRandom.CurrentKey;
            }
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
                aes.Key = hash;
                byte[] iv = new byte[16];
                Array.Copy(hash, 8, iv, 0, 16);
                aes.IV = iv;
            }
            return aes;
        }
    }
}
