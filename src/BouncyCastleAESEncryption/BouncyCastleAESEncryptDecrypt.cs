using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace BouncyCastleAESEncryption
{
    /// <summary>
    /// AES (ECB, PKCS7) over BouncyCastle with a text key of 16, 24 or 32 characters; the cipher text travels as Base64.
    /// Used for the CBI lien-marking parameters.
    /// </summary>
    public static class BouncyCastleAESEncryptDecrypt
    {
        public static string Encrypt(string strPlainText, string strKey)
        {
            byte[] bInput = Encoding.UTF8.GetBytes(strPlainText);
            return Convert.ToBase64String(Process(true, bInput, strKey));
        }

        public static string Decrypt(string strCipherText, string strKey)
        {
            byte[] bInput = Convert.FromBase64String(strCipherText);
            return Encoding.UTF8.GetString(Process(false, bInput, strKey));
        }

        private static byte[] Process(bool bEncrypt, byte[] bInput, string strKey)
        {
            IBufferedCipher cipher = new PaddedBufferedBlockCipher(new AesEngine(), new Pkcs7Padding());
            cipher.Init(bEncrypt, new KeyParameter(Encoding.UTF8.GetBytes(strKey)));
            return cipher.DoFinal(bInput);
        }
    }
}
