using System.Security.Cryptography;
using System.Text;

namespace Data_Access.Helper
{
    /// <summary>
    /// The customer id in a password-reset link: AES over the id, in base64. The key comes from the
    /// portal's settings (Encryption:Passphrase).
    /// </summary>
    public static class Encryption
    {
        public static string Passphrase { get; set; } = "";

        static Aes Cipher()
        {
            var aes = Aes.Create();
            var key = SHA256.HashData(Encoding.UTF8.GetBytes(Passphrase));
            aes.Key = key;
            aes.IV = MD5.HashData(key);
            return aes;
        }

        public static string EncryptQueryString(string text)
        {
            using var aes = Cipher();
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
        }

        /// <summary>
        /// A '+' of the base64 text arrives as a space when the link is read as a query string.
        /// </summary>
        public static string DecryptQueryString(string cipherText)
        {
            using var aes = Cipher();
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText.Replace(' ', '+')), aes.IV));
        }
    }
}
