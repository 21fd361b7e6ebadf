// Stand-in for the WCF proxy of TechProcess's reconciliation service (TPSLAPI.ReconGlobalClient, generated from the
// service's WSDL, which cannot be had): a plain basicHttpBinding client of the one operation the code calls. The caller
// sets Endpoint.Address to the bank row's reconciliation URL.
using System.ServiceModel;

namespace TPSLAPI
{
    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface ReconGlobal
    {
        [OperationContract]
        string validateMerchantDetails(string strLoginId, string strPassword, string strMerchantId, string strTxnRefNo, string strBankRefNo, string strAmount, string strTxnDate);
    }

    public class ReconGlobalClient : ClientBase<ReconGlobal>
    {
        public ReconGlobalClient() : base(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:8090/recon"))
        {
        }

        public string validateMerchantDetails(string strLoginId, string strPassword, string strMerchantId, string strTxnRefNo, string strBankRefNo, string strAmount, string strTxnDate)
        {
            return Channel.validateMerchantDetails(strLoginId, strPassword, strMerchantId, strTxnRefNo, strBankRefNo, strAmount, strTxnDate);
        }
    }
}
