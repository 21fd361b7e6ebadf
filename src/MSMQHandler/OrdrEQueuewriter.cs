using System;
using System.IO;
using System.Messaging;
using System.Text;

namespace MSMQHandler
{
    /// <summary>
    /// Writes byte messages to a message queue (the OMS order-entry/PG queues and the banks' hold queues).
    /// </summary>
    public class OrdrEQueuewriter
    {
        #region Class Variables
        private string strQueuePath;
        private MessageFormat mfFormat;
        private int iTimeToBeReceived;
        #endregion

        #region Constructors
        /// <summary>
        /// Queue writer that sends the bytes as they are.
        /// </summary>
        public OrdrEQueuewriter(string strpQueuePath)
            : this(strpQueuePath, MessageFormat.AC_MQ_BYTE_ARRAY, 0)
        {
        }

        /// <param name="strpQueuePath">queue path, e.g. .\private$\name</param>
        /// <param name="mfpFormat">body format</param>
        /// <param name="ipTimeToBeReceived">seconds the message stays in the queue; 0 means no limit</param>
        public OrdrEQueuewriter(string strpQueuePath, MessageFormat mfpFormat, int ipTimeToBeReceived)
        {
            strQueuePath = strpQueuePath;
            mfFormat = mfpFormat;
            iTimeToBeReceived = ipTimeToBeReceived;
        }
        #endregion

        #region WriteMessage
        /// <summary>
        /// Sends one message; creates the queue when it does not exist. Throws what the queue throws.
        /// </summary>
        public void WriteMessage(byte[] bapData)
        {
            MessageQueue mqQueue = MessageQueue.Exists(strQueuePath) ? new MessageQueue(strQueuePath) : MessageQueue.Create(strQueuePath);
            try
            {
                byte[] bBody = bapData;
                if (mfFormat == MessageFormat.Unicode)
                {
                    bBody = Encoding.Unicode.GetBytes(Encoding.ASCII.GetString(bapData));
                }
                Message msg = new Message();
                msg.BodyStream = new MemoryStream(bBody);
                if (iTimeToBeReceived > 0)
                {
                    msg.TimeToBeReceived = TimeSpan.FromSeconds(iTimeToBeReceived);
                }
                mqQueue.Send(msg);
            }
            finally
            {
                mqQueue.Close();
            }
        }
        #endregion
    }
}
