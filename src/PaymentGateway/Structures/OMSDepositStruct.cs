/*
 * Carries one deposit record for a dealer and group: identifiers and flags as strings, deposits,
 * collateral and periodicity as 64-bit integers, and an operation code as a 16-bit integer.
 */
namespace LORVETRO.PG.OMSDepositStruct
{
    using System;

    /// <summary>
    /// tag deposit struct.
    /// </summary>
    public struct tagDepositStruct
    {
        public string DealerId { get; set; }
        public string GroupId { get; set; }
        public Int64 CashCollateral { get; set; }
        public Int64 Periodicity { get; set; }
        public string ManagerId { get; set; }
        public string TransactionId { get; set; }
        public string RequestStatusFlag { get; set; }
        public string ManagerVersion { get; set; }
        public Int16 OperationCode { get; set; }
        public Int64 CashDeposit { get; set; }
        public Int64 NotionalDeposit { get; set; }
        public Int64 MiscDeposit { get; set; }
        public Int64 ManualCollateral { get; set; }
        public string Reserved { get; set; }
    }
}
