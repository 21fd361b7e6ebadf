/*
 * A WCF service in which each operation forwards its arguments to a DataFetcher method. The
 * WebGenericResponse that comes back is then passed through CommonMethods.ProcessResponseForSL
 * with false before being returned. The report operations also pass
 * Constants.RequestProduct.SILVERLIGHT and an OC transaction id. ReadEncryptedFile is the only
 * operation with its own logic: it resolves the requested path and confines it to the application
 * folder before any read. The class has no fields, so concurrent calls allowed by
 * ConcurrencyMode.Multiple share no state here.
 */
using System.ServiceModel;
using System.Web;
using LORVETRO.GenericBL;
using System.IO;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Web.UI;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.Constant;
using System.Web.Configuration;
using System.Messaging;
using WEBBL;


namespace NetNetSL.Web
{
    /// <summary>
    /// Allowed compatibility lets HttpRuntime and HttpContext be used when the host enables ASP.NET
    /// compatibility mode. ConcurrencyMode.Multiple lets calls on one instance run in parallel.
    /// </summary>
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceContract(Namespace = "")]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PGWCF
    {
        [OperationContract]
        public void DoWork()
        {
            return;
        }

        [OperationContract]
        public WebGenericResponse ReadEncryptedFile(string strFilePath)
        {
            // Starts as an empty response, so a rejected or missing path still returns a default
            // object through the same post-processing.
            WebGenericResponse oResponse = new WebGenericResponse();

            // a file of the site: its path kept inside the application's folder
            string strRoot = Path.GetFullPath(HttpRuntime.AppDomainAppPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Leading '~', '/' and '\' are stripped because Path.Combine would discard the root if
            // the second argument were rooted. GetFullPath then collapses ".." segments, so "../x"
            // resolves outside the root and fails the check.
            string strPath = Path.GetFullPath(Path.Combine(strRoot, strFilePath.TrimStart('~', '/', '\\')));
            // The comparison is ordinal and case-sensitive. The file must both lie under the root
            // and exist; otherwise DataFetcher is not called.
            if (strPath.StartsWith(strRoot, System.StringComparison.Ordinal) && File.Exists(strPath))
            {
                oResponse = DataFetcher.ReadEncryptedFile(strPath);
            }
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetPGDiscalimer(string strDisclaimerId)
        {
            WebGenericResponse oResponse = DataFetcher.GetPGDiscalimer(strDisclaimerId);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetAllowedBankDetails()
        {
            WebGenericResponse oResponse = DataFetcher.GetAllowedBankDetails();
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetFundsReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // The false flag, product constant and transaction id are forwarded unchanged;
            // DataFetcher decides what they select.
            WebGenericResponse oResponse = DataFetcher.GetFundsReportData(strRequest, strOCToken, false, Constants.RequestProduct.SILVERLIGHT, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetPayoutReport(string strRequest, string strOCToken, string strOCTransactionId, int intRecordsCount)
        {
            // Passes intRecordsCount where the sibling report calls pass a boolean.
            WebGenericResponse oResponse = DataFetcher.GetPayoutReportData(strRequest, strOCToken, intRecordsCount, Constants.RequestProduct.SILVERLIGHT, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetFundAllocationReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oResponse = DataFetcher.GetFundAllocationReportData(strRequest, strOCToken, false, Constants.RequestProduct.SILVERLIGHT, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetFundWithdrawReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oResponse = DataFetcher.GetFundWithdrawalReportData(strRequest, strOCToken, Constants.RequestProduct.SILVERLIGHT, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetPGProductBankDetails(string strUserId, string strGroupCode)
        {
            WebGenericResponse oResponse = DataFetcher.GetPGProductBankDetails(strUserId, strGroupCode);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetProducts(string strRequest, string strOCToken)
        {
            WebGenericResponse oResponse = DataFetcher.GetProducts(strRequest, strOCToken);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SubmitPayoutRequest(string strRequest, string strOCToken, string strSelectedExchange,
                                                     string strNarration, string strAmount)
        {
            // The amount, exchange and narration stay strings and are not validated here.
            WebGenericResponse oResponse = DataFetcher.SubmitPayoutRequest(strRequest, strOCToken, strSelectedExchange, strNarration, strAmount);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetAllocationProducts(string strRequest)
        {
            WebGenericResponse oResponse = DataFetcher.GetAllocationProducts(strRequest);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetWithdrawalProducts(string strRequest)
        {
            WebGenericResponse oResponse = DataFetcher.GetWithdrawalProducts(strRequest);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SubmitAllocationRequest(string strRequest)
        {
            WebGenericResponse oResponse = DataFetcher.SubmitAllocationRequest(strRequest);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SubmitWithdrawalRequest(string strRequest)
        {
            WebGenericResponse oResponse = DataFetcher.SubmitWithdrawalRequest(strRequest);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetBanksForTransReport()
        {
            WebGenericResponse oResponse = DataFetcher.GetBanksForTransReport();
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse CancelWithdrawalRequest(string strRequest)
        {
            WebGenericResponse oResponse = DataFetcher.CancelWithdrawalRequest(strRequest);
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }

        [OperationContract]
        public WebGenericResponse ValidateHoldReleaseTran(string strRequest, string strBankId,
                                    string strProductId, double dPrice, bool blIsHold, bool blIsRelease)
        {
            // blIsHold and blIsRelease are forwarded without checking that only one is set. An
            // empty string fills the final parameter.
            WebGenericResponse oResponse = DataFetcher.ValidateHoldReleaseTran(strRequest, strBankId, strProductId,
                                                      dPrice, blIsHold, blIsRelease, "");
            return CommonMethods.ProcessResponseForSL(oResponse, false);
        }
    }
}
