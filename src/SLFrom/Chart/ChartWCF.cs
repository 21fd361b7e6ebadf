/// <summary>
/// Exposes two WCF operations that may run concurrently and under ASP.NET compatibility when
/// enabled; each passes its arguments straight to WEBBL.DataFetcher and tags the call with the
/// WEBAPI request product.
/// </summary>
[System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
[System.ServiceModel.ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
[System.ServiceModel.ServiceContractAttribute(Namespace = "")]
public class ChartWCF
{
    [System.ServiceModel.OperationContractAttribute]
    public NetNetSL.WebGenericResponse GetChartData(WEBBL.ChartDataParameters chartDataParameters, string strOCToken, string strOCTransactionId,string strSITemplate)
    {

       // The argument order differs from this method's: the template goes third, then false, then
       // the product, and the transaction id goes last.
       return WEBBL.DataFetcher.GetChartData(chartDataParameters, strOCToken, strSITemplate, false, LORVETRO.Constant.Constants.RequestProduct.WEBAPI, strOCTransactionId);
    }

    [System.ServiceModel.OperationContractAttribute]
    public NetNetSL.WebGenericResponse GetScripContractCode(string strRequest, string strOCToken, string strOCTransactionId)
    {
        return WEBBL.DataFetcher.GetScripContractCode(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.WEBAPI, strOCTransactionId);

    }
}
