// Stand-in for the SOAP proxy of ING Vysya's hold service (INGService.OSTMRPCWSIService, generated from the bank's WSDL,
// which cannot be had). It keeps the proxy's shape (Url, Credentials, Proxy, CreateOrAddHold, RemoveHold and their
// request/response classes) and answers as the bank's service does: a hold or release of a positive amount for a named
// customer and hold code succeeds (a hold also needs an expiry after its start); anything else fails with the bank's error.
using System;
using System.Net;

namespace INGService
{
    public class OSTMRPCWSIService
    {
        /// <summary>
        /// Url, Credentials and Proxy go unused in this stub; a generated SOAP proxy sends each
        /// call to Url.
        /// </summary>
        public string Url { get; set; }
        public ICredentials Credentials { get; set; }
        public IWebProxy Proxy { get; set; }

        public CreateOrAddHoldResponse CreateOrAddHold(CreateOrAddHold req)
        {
            OpResult result = Check(req.applicationId, req.tradingCustomerId, req.holdCode, req.amount);
            if (result.ErrorData == null && req.expiryDate <= req.startDate)
            {
                result = OpResult.Failure("E103", "Expiry date must be after start date");
            }
            return new CreateOrAddHoldResponse { @return = new HoldResult { OpSet = new OpSet { OpResult = result } } };
        }

        public RemoveHoldResponse RemoveHold(RemoveHold req)
        {
            return new RemoveHoldResponse { @return = new ReleaseResult { OpResult = Check(req.applicationId, req.tradingCustomerId, req.holdCode, req.amount) } };
        }

        private static OpResult Check(string strApplicationId, string strCustomerId, string strHoldCode, double dblAmount)
        {
            if (string.IsNullOrEmpty(strApplicationId) || string.IsNullOrEmpty(strCustomerId) || string.IsNullOrEmpty(strHoldCode))
                return OpResult.Failure("E101", "Customer, application or hold code missing");
            if (dblAmount <= 0)
                return OpResult.Failure("E102", "Invalid amount");
            return new OpResult { Status = new Text("SUCCESS") };
        }
    }

    public class CreateOrAddHold
    {
        public string applicationId, tradingCustomerId, holdCode, txnComment;
        public double amount;
        public DateTime expiryDate, startDate;
    }

    public class RemoveHold
    {
        public string applicationId, tradingCustomerId, holdCode, txnComment, sequenceNo;
        public double amount;
    }

    public class CreateOrAddHoldResponse { public HoldResult @return; }
    public class RemoveHoldResponse { public ReleaseResult @return; }
    public class HoldResult { public OpSet OpSet; }
    public class ReleaseResult { public OpResult OpResult; }
    public class OpSet { public OpResult OpResult; }

    public class OpResult
    {
        public Text Status;
        public ErrorData ErrorData;

        public static OpResult Failure(string strCode, string strDescription)
        {
            return new OpResult { Status = new Text("FAILURE"), ErrorData = new ErrorData { Code = new Text(strCode), Description = new Text(strDescription) } };
        }
    }

    public class ErrorData { public Text Code, Description; }

    public class Text
    {
        public string Value;
        public Text(string strValue) { Value = strValue; }
    }
}
