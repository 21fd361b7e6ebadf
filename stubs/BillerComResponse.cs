// Stand-in for BillDesk's checksum COM component (BillerComResponse: BillerComResponseInfo / BillerComResponseInfoClass),
// a registered Windows COM server. ProcessMessage takes "message|key" and sets dblCheckSum to the CRC32 (CRC32.cs) of that text.
namespace BillerComResponse
{
    public interface BillerComResponseInfo
    {
        void ProcessMessage(string strMessage);
        double dblCheckSum { get; }
    }

    public class BillerComResponseInfoClass : BillerComResponseInfo
    {
        public double dblCheckSum { get; private set; }

        public void ProcessMessage(string strMessage)
        {
            byte[] bData = System.Text.Encoding.ASCII.GetBytes(strMessage);
            dblCheckSum = new CRC32().GetCrc32(new System.IO.MemoryStream(bData));
        }
    }
}
