// Stand-in for HDFC Bank's UPI merchant kit (UPIKit.dll, UPIKit.UPISecurity), which the bank ships only to its merchants.
// It encrypts the UPI collect request and decrypts the bank's reply the way the kit does: AES (ECB, PKCS7) under the
// merchant key (16, 24 or 32 characters), cipher text as upper-case hex. The bank stand-in (stubs/bank/bank.py) does the same.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UPIKit
{
    public static class UPISecurity
    {
        public static string Encrypt(string strPlain, string strKey)
        {
            byte[] bData = Encoding.UTF8.GetBytes(strPlain);
            using (Aes aes = Create(strKey))
            {
                return BitConverter.ToString(aes.CreateEncryptor().TransformFinalBlock(bData, 0, bData.Length)).Replace("-", "");
            }
        }

        public static string Decrypt(string strHex, string strKey)
        {
            strHex = strHex.Trim();
            byte[] bData = new byte[strHex.Length / 2];
            for (int i = 0; i < bData.Length; i++)
            {
                bData[i] = Convert.ToByte(strHex.Substring(i * 2, 2), 16);
            }
            using (Aes aes = Create(strKey))
            {
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bData, 0, bData.Length));
            }
        }

        private static Aes Create(string strKey)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(strKey);
            return aes;
        }
    }
}
