/*
 * Encrypts and decrypts UTF-8 text with AES-CBC and PKCS7 padding under a text key and IV,
 * carrying the cipher text as Base64, and computes HMAC-SHA256 over bytes. Each call builds its
 * own Aes through Create and disposes it afterwards, so calls share no cipher state.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace IOBPG
{
    /// <summary>
    /// IOB payment-gateway data encryption (AES-CBC, PKCS7, Base64, text key and IV) and HMAC-SHA256 signing.
    /// </summary>
    public class EncryptHelper
    {
        public string Encrypt(string strData, string strKey, string strIV)
        {
            using (Aes aes = Create(strKey, strIV))
            {
                byte[] bData = Encoding.UTF8.GetBytes(strData);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bData, 0, bData.Length));
            }
        }

        public string Decrypt(string strData, string strKey, string strIV)
        {
            using (Aes aes = Create(strKey, strIV))
            {
                byte[] bData = Convert.FromBase64String(strData);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bData, 0, bData.Length));
            }
        }

        public byte[] HashHMAC(byte[] bKey, byte[] bData)
        {
            using (HMACSHA256 hmac = new HMACSHA256(bKey))
            {
                return hmac.ComputeHash(bData);
            }
        }

        private static Aes Create(string strKey, string strIV)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // The UTF-8 bytes of the key must number 16, 24 or 32 and those of the IV 16, or these
            // assignments throw; a 32-character ASCII key gives AES-256.
            aes.Key = Encoding.UTF8.GetBytes(strKey);
            aes.IV = Encoding.UTF8.GetBytes(strIV);
            return aes;
        }
    }
}
