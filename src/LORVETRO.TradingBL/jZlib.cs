using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LORVETRO.TradingBL
{
    /// <summary>The DIET terminal's "param": a zlib stream (2-byte header, deflate data, checksum) in Base64.</summary>
    public static class jZlib
    {
        public static string UnCompressDataJZLib(string strCompressed)
        {
            byte[] arrData = Convert.FromBase64String(strCompressed.Replace(' ', '+'));
            using (DeflateStream deflate = new DeflateStream(new MemoryStream(arrData, 2, arrData.Length - 2), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(deflate, Encoding.ASCII))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
