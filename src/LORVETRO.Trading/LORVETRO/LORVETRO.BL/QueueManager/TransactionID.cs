/*
 * Assigns fixed integer codes to hold, release and two kinds of fund-transfer requests.
 */
using System.Web;
using System.Messaging;
using LORVETRO.PG.OMSDepositStruct;

namespace LORVETRO.PG.SendRequest
{
    internal enum TransactionID
    {
        Hold = 7017,
        Release = 7003,
        FundTransferDirect = 7004,
        FundTransfterWithReleaseHold = 7005
    }
}
