/*
 * Collects deposit records keyed by periodicity and sends each one to a message queue as a
 * fixed-size binary message. Add copies a record into the current-record field and stores the
 * caller's record in a sorted list. SendDataToOMS walks that list in key order, packs each record
 * with GenerateBytes and writes the bytes through the queue writer created in the constructor. The
 * message code chosen at construction selects one of two byte layouts; any other code produces a
 * null message.
 */
namespace LORVETRO.PG.OMSDepositStruct
{
    using System;
    using System.Collections;
    using System.Text;
    using MSMQHandler;
    using LORVETRO.TradingBL;
    using LORVETRO.GenericBL;

    public class PGDeposit
    {
        /// <summary>
        /// Overwritten by both Add and SendDataToOMS, so after sending it holds the last record
        /// packed.
        /// </summary>
        private tagDepositStruct depositstruct;
        private tagMessageHeader messageheader;
        private SortedList slData;
        private string strQueuePath;
        private short shortMessageCode;

        private DepositLogWriter lwlog;

        private OrdrEQueuewriter qwSendData;

        public PGDeposit(string strpQueuePath, short shortpMessageCode)
        {
            this.messageheader = new tagMessageHeader();
            this.slData = new SortedList();
            depositstruct = new tagDepositStruct();
            this.shortMessageCode = shortpMessageCode;
            this.strQueuePath = strpQueuePath;
            // One writer is created per instance, using the binary format, and reused for every
            // record sent.
            this.qwSendData = new OrdrEQueuewriter(this.strQueuePath, MSMQHandler.MessageFormat.Binary, 0);
        }

        public void Add(tagDepositStruct pdepositstruct)
        {
            this.depositstruct.DealerId = pdepositstruct.DealerId;
            this.depositstruct.GroupId = pdepositstruct.GroupId.Trim();
            this.depositstruct.CashCollateral = pdepositstruct.CashCollateral;
            this.depositstruct.Periodicity = pdepositstruct.Periodicity;
            this.depositstruct.ManagerId = pdepositstruct.ManagerId;
            this.depositstruct.OperationCode = pdepositstruct.OperationCode;
            this.depositstruct.CashDeposit = pdepositstruct.CashDeposit;
            this.depositstruct.NotionalDeposit = pdepositstruct.NotionalDeposit;
            this.depositstruct.MiscDeposit = pdepositstruct.MiscDeposit;
            this.depositstruct.ManualCollateral = pdepositstruct.ManualCollateral;
            // A null or empty Reserved is replaced by "" before storing, so
            // Encoding.ASCII.GetBytes in GenerateBytes does not receive null.
            pdepositstruct.Reserved = string.IsNullOrEmpty(pdepositstruct.Reserved) ? "" : pdepositstruct.Reserved;
            this.depositstruct.Reserved = pdepositstruct.Reserved;

            // The caller's record is stored, not the trimmed copy, so TransactionId,
            // RequestStatusFlag and ManagerVersion still reach GenerateBytes. The list orders
            // records by Periodicity, and a second record with the same Periodicity makes Add
            // throw ArgumentException.
            this.slData.Add(pdepositstruct.Periodicity, pdepositstruct);
        }

        public void SendDataToOMS()
        {
            // Records go out in ascending Periodicity order. An exception from the writer stops
            // the loop and leaves later records unsent. The list is not cleared, so a second call
            // sends every record again.
            for (int iCTR = 0; iCTR < this.slData.Count; iCTR++)
            {
                this.depositstruct = (tagDepositStruct)this.slData.GetByIndex(iCTR);
                WriteToQueue(GenerateBytes(this.depositstruct));
            }
        }

        private byte[] GenerateBytes(tagDepositStruct pdepositstruct)
        {
            // Whole seconds since the start of 1980 in local time; the cast drops any fraction, so
            // 90.7 seconds after that moment gives 90.
            TimeSpan TSElapsedTime = DateTime.Now.Subtract(new DateTime(1980, 01, 01));
            long lngCurrTime = (long)TSElapsedTime.TotalSeconds;

            // A record without a manager version gets one from a User built from its dealer and
            // group IDs; the version decides the periodicity width below.
            if (string.IsNullOrEmpty(pdepositstruct.ManagerVersion))
            {
                User oUser = new User(pdepositstruct.DealerId, pdepositstruct.GroupId, false, true, "", "");
                pdepositstruct.ManagerVersion = oUser.ManagerVersion;
            }

            //Below code is added for Input Variable with diff length for diff manager version
            byte[] btClientId = Encoding.ASCII.GetBytes(pdepositstruct.ManagerId);
            // BitConverter writes in the machine's byte order: 8 bytes for the long timestamp and
            // 2 for the short message code.
            byte[] btTimeStamp = BitConverter.GetBytes(lngCurrTime);
            byte[] btMessageType = BitConverter.GetBytes(shortMessageCode);
            byte[] btDealerID = Encoding.ASCII.GetBytes(pdepositstruct.DealerId);
            byte[] btGroupID = Encoding.ASCII.GetBytes(pdepositstruct.GroupId.Trim());
            byte[] btCashCollateral = BitConverter.GetBytes(Convert.ToInt64(pdepositstruct.CashCollateral));

            byte[] btPeriodicity;
            // Versions in MANAGER_VERSION_10XPLUS_LIST get an 8-byte periodicity and all others a
            // 4-byte one; both fit the 8 bytes before the next field at offset 120 or 138.
            if (GenericConfigManager.MANAGER_VERSION_10XPLUS_LIST.ContainsKey(pdepositstruct.ManagerVersion))
            {
                //LongInt
                btPeriodicity = BitConverter.GetBytes(Convert.ToInt64(pdepositstruct.Periodicity));
            }
            else
            {
                //Integer
                btPeriodicity = BitConverter.GetBytes(Convert.ToInt32(pdepositstruct.Periodicity));
            }

            byte[] btTransactionId = Encoding.ASCII.GetBytes(pdepositstruct.TransactionId);
            byte[] btRequestStatusFlag = Encoding.ASCII.GetBytes(pdepositstruct.RequestStatusFlag);
            byte[] btOperationCode = BitConverter.GetBytes(pdepositstruct.OperationCode);
            byte[] btCashDeposit = BitConverter.GetBytes(Convert.ToInt64(pdepositstruct.CashDeposit));
            byte[] btNotionalDeposit = BitConverter.GetBytes(Convert.ToInt32(pdepositstruct.NotionalDeposit));
            byte[] btMiscDeposit = BitConverter.GetBytes(Convert.ToInt32(pdepositstruct.MiscDeposit));
            byte[] btManualCollateral = BitConverter.GetBytes(Convert.ToInt64(pdepositstruct.ManualCollateral));
            byte[] btReserved = Encoding.ASCII.GetBytes(pdepositstruct.Reserved);

            // Stays null for any message code other than the two handled below, and that null is
            // what WriteToQueue receives.
            byte[] btDeposit = null;
            // Fields are copied at fixed offsets into a zeroed 150-byte buffer, so any unfilled
            // bytes stay zero. String fields are copied at their full ASCII length and must fit
            // before the next offset; the client ID, for example, has bytes 0 to 49.
            if (this.shortMessageCode == (short)PGMessageCode.PAYMENT_UPDATE)
            {
                //Target size of data
                btDeposit = new byte[150];

                Buffer.BlockCopy(btClientId, 0, btDeposit, 0, btClientId.Length);
                Buffer.BlockCopy(btTimeStamp, 0, btDeposit, 50, btTimeStamp.Length);
                Buffer.BlockCopy(btMessageType, 0, btDeposit, 57, btMessageType.Length);
                Buffer.BlockCopy(btDealerID, 0, btDeposit, 76, btDealerID.Length);
                Buffer.BlockCopy(btGroupID, 0, btDeposit, 92, btGroupID.Length);
                Buffer.BlockCopy(btCashCollateral, 0, btDeposit, 108, btCashCollateral.Length);
                Buffer.BlockCopy(btPeriodicity, 0, btDeposit, 112, btPeriodicity.Length);
                Buffer.BlockCopy(btTransactionId, 0, btDeposit, 120, btTransactionId.Length);
                Buffer.BlockCopy(btRequestStatusFlag, 0, btDeposit, 140, btRequestStatusFlag.Length);
            }
            else if (this.shortMessageCode.ToString() == "13015")
            {
                //Target size of data
                btDeposit = new byte[326];

                Buffer.BlockCopy(btClientId, 0, btDeposit, 0, btClientId.Length);
                Buffer.BlockCopy(btTimeStamp, 0, btDeposit, 50, btTimeStamp.Length);
                Buffer.BlockCopy(btMessageType, 0, btDeposit, 57, btMessageType.Length);
                Buffer.BlockCopy(btDealerID, 0, btDeposit, 76, btDealerID.Length);
                Buffer.BlockCopy(btGroupID, 0, btDeposit, 92, btGroupID.Length);
                Buffer.BlockCopy(btOperationCode, 0, btDeposit, 108, btOperationCode.Length);
                Buffer.BlockCopy(btCashCollateral, 0, btDeposit, 110, btCashCollateral.Length);
                Buffer.BlockCopy(btCashDeposit, 0, btDeposit, 114, btCashDeposit.Length);
                Buffer.BlockCopy(btNotionalDeposit, 0, btDeposit, 118, btNotionalDeposit.Length);
                Buffer.BlockCopy(btMiscDeposit, 0, btDeposit, 122, btMiscDeposit.Length);
                Buffer.BlockCopy(btManualCollateral, 0, btDeposit, 126, btManualCollateral.Length);
                Buffer.BlockCopy(btPeriodicity, 0, btDeposit, 130, btPeriodicity.Length);
                Buffer.BlockCopy(btTransactionId, 0, btDeposit, 138, btTransactionId.Length);
                // Reserved has the 128 bytes from 188 to 315, ending just before the status flag.
                Buffer.BlockCopy(btReserved, 0, btDeposit, 188, btReserved.Length);
                Buffer.BlockCopy(btRequestStatusFlag, 0, btDeposit, 316, btRequestStatusFlag.Length);
            }
            return btDeposit;
        }

        private void WriteToQueue(byte[] bapData)
        {
            try
            {
                // Exceptions from the writer are rethrown unchanged, so they reach SendDataToOMS
                // and its caller.
                qwSendData.WriteMessage(bapData);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
