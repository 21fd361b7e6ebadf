/*
 * Computes the standard CRC-32 checksum of a stream, optionally copying the bytes to a second
 * stream as they are read. The constructor builds a 256-entry lookup table from the reflected
 * polynomial. GetCrc32AndCopy reads 8192-byte blocks, folds each byte through the table and counts
 * bytes in TotalBytesRead.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.Mime;

public class CRC32
{
    private const int BUFFER_SIZE = 8192;
    uint[] crc32Table;
    /// <summary>
    /// Reset at the start of each checksum call, so it reflects only the last stream, and
    /// concurrent calls on one instance overwrite each other's count.
    /// </summary>
    int _TotalBytesRead;

    public int TotalBytesRead
    { get { return _TotalBytesRead; } }
    /// <summary>
    /// Calculate CRC32 for all IO.Stream
    /// </summary>
    public uint GetCrc32(Stream input)
    {
        return GetCrc32AndCopy(input, null);
    }

    /// <summary>
    /// Calculate CRC32 and simultaniously copy to another stream.
    /// Handy for calculating the CRC32 on a file upload and storing the file.
    /// </summary>
    public uint GetCrc32AndCopy(Stream input, Stream output)
    {
        unchecked
        {
            // Starting at all ones and inverting at the end gives the usual CRC-32 value, for
            // example 0xCBF43926 for the ASCII bytes "123456789". An empty stream returns 0.
            uint crc32Result = 0xFFFFFFFF;
            byte[] buffer = new byte[BUFFER_SIZE];
            int readSize = BUFFER_SIZE;
            _TotalBytesRead = 0;

            int count = input.Read(buffer, 0, readSize);
            // Each block is copied before its bytes are folded in; the final Write with a count of
            // 0 writes nothing.
            if (output != null) output.Write(buffer, 0, count);
            _TotalBytesRead += count;
            while (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    crc32Result = ((crc32Result) >> 8) ^ crc32Table[(buffer[i]) ^ ((crc32Result) & 0x000000FF)];
                }
                count = input.Read(buffer, 0, readSize);
                if (output != null) output.Write(buffer, 0, count);
                _TotalBytesRead += count;
            }

            return ~crc32Result;
        }
    }
    public CRC32()
    {
        unchecked
        {
            uint polynomial = 0xEDB88320;
            crc32Table = new uint[256];
            uint temp = 0;
            for (uint i = 0; i < crc32Table.Length; ++i)
            {
                temp = i;
                // Eight shift steps per entry precompute the effect of one byte, so the main loop
                // needs one table lookup per byte.
                for (uint j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (temp >> 1) ^ polynomial;
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                crc32Table[i] = temp;
            }
        }
    }
}
