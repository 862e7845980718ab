// Stand-in for the vendor's DALTATO.Encryption (not to be had here): AES over the text, in
// URL-safe Base64, for the ids put into notification links.
using System.Security.Cryptography;
using System.Text;

namespace DALTATO.Encryption
{
    public static class EncryptionManager
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("DALTATO.Encryption"));

        public static string EncryptUrl(string plain)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            byte[] cipher = aes.EncryptEcb(Encoding.UTF8.GetBytes(plain ?? string.Empty), PaddingMode.PKCS7);
            return Convert.ToBase64String(cipher).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
