using System.IO;
using System.Messaging;

namespace MSMQHandler
{
    /// <summary>
    /// Writes labelled byte messages to a queue (the end-user registration upload to the OMS).
    /// </summary>
    public class QueueWriter
    {
        public enum MessageFormat
        {
            ByteArray
        }

        #region Class Variables
        private string strLabel;
        private string strQueuePath;
        private int iTimeToBeReceived;
        #endregion

        /// <param name="strpQueuePath">queue path</param>
        /// <param name="mfpFormat">body format (bytes as they are)</param>
        /// <param name="strpLabel">label of every message</param>
        /// <param name="ipTimeToBeReceived">seconds the message stays in the queue; 0 means no limit</param>
        public QueueWriter(string strpQueuePath, MessageFormat mfpFormat, string strpLabel, int ipTimeToBeReceived)
        {
            strQueuePath = strpQueuePath;
            strLabel = strpLabel;
            iTimeToBeReceived = ipTimeToBeReceived;
        }

        /// <summary>
        /// Sends one labelled message; creates the queue when it does not exist.
        /// </summary>
        public void WriteQueue(byte[] bapData)
        {
            MessageQueue mqQueue = MessageQueue.Exists(strQueuePath) ? new MessageQueue(strQueuePath) : MessageQueue.Create(strQueuePath);
            try
            {
                Message msg = new Message();
                msg.BodyStream = new MemoryStream(bapData);
                msg.Label = strLabel;
                if (iTimeToBeReceived > 0)
                {
                    msg.TimeToBeReceived = System.TimeSpan.FromSeconds(iTimeToBeReceived);
                }
                mqQueue.Send(msg);
            }
            finally
            {
                mqQueue.Close();
            }
        }
    }
}
