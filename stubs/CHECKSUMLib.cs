// Stand-in for the Citi Bank checksum COM component (CHECKSUMLib: ChecksumObj / ChecksumObjClass), which exists only as a
// registered Windows COM server. CallChecksum returns the CRC32 (CRC32.cs) of the message followed by the merchant key,
// as decimal text, so the bank side can recompute it from the same two values.
namespace CHECKSUMLib
{
    public interface ChecksumObj
    {
        string CallChecksum(string strMessage, string strKey);
    }

    public class ChecksumObjClass : ChecksumObj
    {
        public string CallChecksum(string strMessage, string strKey)
        {
            byte[] bData = System.Text.Encoding.ASCII.GetBytes(strMessage + strKey);
            return new CRC32().GetCrc32(new System.IO.MemoryStream(bData)).ToString();
        }
    }
}
