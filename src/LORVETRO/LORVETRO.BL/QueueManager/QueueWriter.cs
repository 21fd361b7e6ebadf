/*
 * Wraps an MSMQ queue for sending byte arrays. The constructor opens the queue at the given path,
 * creating it when it does not exist, and chooses a formatter from the MessageFormat value.
 * WriteMessage reuses that path and formatter for every send. Every messaging or general error is
 * rethrown as QueueWriteException, which carries only the original message and a negative type
 * code.
 */
using System;
using System.Web;
using System.Messaging;

namespace LORVETRO.PG.OMSDepositStruct
{
    public enum MessageQueueExceptionType
    {
        /// <summary>
        /// Passed with QueueWriteException to tell messaging errors apart from any other exception.
        /// </summary>
        MessageQueueException=-1,
        SystemException=-2
    }
    public enum MessageFormat
    {
        XMLFormat,
        BinaryFormat,
        ActiveXFormat
    }
    
    public class QueueWriter
    {
        MessageQueue mqWriteQueue = null;
        IMessageFormatter iMsgFmt = null;
        String strWriteQueuePath = "";
        public QueueWriter(String queuepath, MessageFormat msgformat)
        {
            try
            {
                strWriteQueuePath = queuepath;
                if (MessageQueue.Exists(strWriteQueuePath) == true)
                {
                    mqWriteQueue = new MessageQueue(strWriteQueuePath);
                }
                else
                {
                    mqWriteQueue = MessageQueue.Create(strWriteQueuePath);
                }
                // A value outside the three listed formats leaves the formatter null, and that
                // null is still assigned to the queue.
                if (msgformat == MessageFormat.XMLFormat)
                {
                    iMsgFmt = new XmlMessageFormatter();
                }
                else if (msgformat == MessageFormat.BinaryFormat)
                {
                    iMsgFmt = new System.Messaging.BinaryMessageFormatter();
                }
                else if (msgformat == MessageFormat.ActiveXFormat)
                {
                    iMsgFmt = new System.Messaging.ActiveXMessageFormatter();
                }
                mqWriteQueue.Formatter = iMsgFmt;
            }
            catch (System.Messaging.MessageQueueException mqexcp)
            {
                throw new QueueWriteException(mqexcp.Message, MessageQueueExceptionType.MessageQueueException);
            }
            catch (System.Exception sysexcp)
            {
                throw new QueueWriteException(sysexcp.Message, MessageQueueExceptionType.SystemException);
            }
        }
        public void WriteMessage(byte[] data)
        {
            try
            {
                // Each call opens a fresh queue object, replaces the field with it, applies the
                // stored formatter, sends and closes, so no queue handle stays open between
                // writes.
                mqWriteQueue = new MessageQueue(strWriteQueuePath);
                mqWriteQueue.Formatter = iMsgFmt;
                mqWriteQueue.Send(data);
                mqWriteQueue.Close();
            }
            catch (System.Messaging.MessageQueueException mqexcp)
            {
                throw new QueueWriteException(mqexcp.Message, MessageQueueExceptionType.MessageQueueException);
            }
            catch (System.Exception sysexcp)
            {
                throw new QueueWriteException(sysexcp.Message, MessageQueueExceptionType.SystemException);
            }
        }
        public String Path
        {
            get
            {
                return strWriteQueuePath;
            }
        }
        /// <summary>
        /// Closes whichever queue object the field currently holds; after a successful
        /// WriteMessage, that is the one the call already closed.
        /// </summary>
        public void Close()
        {
            mqWriteQueue.Close();
        }
    }
}
