/*
 * Two exception types for message-queue write and read failures, each carrying a caller-supplied
 * message and an integer code cast from a MessageQueueExceptionType value.
 */
using System;
using LORVETRO.GenericBL;
using GenericDBManipulation;
using System.Xml.Serialization;

namespace LORVETRO.PG.OMSDepositStruct
{
    public class QueueWriteException : Exception
    {
        string strErrorMessage;
        int iErrorCode;

        /// <summary>
        /// The base Exception is built without arguments, so the text lives only in this class and
        /// reaches callers through the Message override.
        /// </summary>
        public QueueWriteException(string strpErrorMessage, MessageQueueExceptionType mqExceptionType)
        {
            strErrorMessage = strpErrorMessage;

            // The code is the enum's underlying integer, so it follows the enum's numbering.
            iErrorCode = (int)mqExceptionType;
        }
        public override string Message
        {
            get { return strErrorMessage; }
        }

        public int ErrorCode
        {
            get { return iErrorCode; }
        }


    }
    /// <summary>
    /// Mirrors QueueWriteException field for field on the read side.
    /// </summary>
    public class QueueReadException : Exception
    {
        string strErrorMessage;
        int iErrorCode;

        public QueueReadException(string strpErrorMessage, MessageQueueExceptionType mqExceptionType)
        {
            strErrorMessage = strpErrorMessage;

            iErrorCode = (int)mqExceptionType;
        }
        public override string Message
        {
            get { return strErrorMessage; }
        }

        public int ErrorCode
        {
            get { return iErrorCode; }
        }
    }
}
