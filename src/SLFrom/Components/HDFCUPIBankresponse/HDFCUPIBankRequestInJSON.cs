/*
 * Serializes the two request fields into a JSON object with keys requestMsg and pgMerchantId,
 * after copying them into a fresh instance.
 */
using System;
using System.Web.Script.Serialization;

[Serializable]
public class HDFCUPIBankRequestInJSON
{
    public string requestMsg { get; set; }
    public string pgMerchantId { get; set; }
    public string GetHDFCUPIBankRequestInJSON()
    {
        var instance = new HDFCUPIBankRequestInJSON();
        instance.requestMsg = this.requestMsg;
        instance.pgMerchantId = this.pgMerchantId;
        return new JavaScriptSerializer().Serialize(instance);
    }
}
