using System.IO;
using System.Security.Cryptography;

/// <summary>
/// CRC32 of CRC32.cs as a HashAlgorithm: the four bytes of the checksum, most significant first.
/// </summary>
public class CRC32HASH : HashAlgorithm
{
    private MemoryStream msData = new MemoryStream();

    public CRC32HASH()
    {
        HashSizeValue = 32;
    }

    public override void Initialize()
    {
        msData = new MemoryStream();
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
        msData.Write(array, ibStart, cbSize);
    }

    protected override byte[] HashFinal()
    {
        msData.Position = 0;
        uint iCrc = new CRC32().GetCrc32(msData);
        return new byte[] { (byte)(iCrc >> 24), (byte)(iCrc >> 16), (byte)(iCrc >> 8), (byte)iCrc };
    }
}
