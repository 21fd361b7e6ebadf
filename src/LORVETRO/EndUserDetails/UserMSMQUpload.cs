/*
 * Turns a user record into a fixed-size binary message and posts it to a message queue.
 * CreateUploadData loads a template XML from the EndUser folder and fills each OdinUser entry with
 * the user's fields. As a side effect it stores that entry's queue path, message code, upload
 * type, identifier and length in static fields. SendUserDataToODIN builds the header from those
 * fields, GenerateBytes lays everything out in a 2080-byte buffer, and WriteToQueue sends it to
 * the stored path. The static fields are shared process-wide and are overwritten on each call.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.Web;
using System.Linq;
using System.Xml;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Generic;
using GenericDBManipulation;
using MSMQHandler;

namespace LORVETRO.EndUserDetails
{
    public static class UserMSMQUpload
    {
        static string strQueuePath = string.Empty;
        static string strMsgCode = string.Empty;
        static string strUploadType = string.Empty;
        static string strMessageIdentifier = string.Empty;
        static string strMsgLength = string.Empty;
        public static void SendUserDataToODIN(LORVETRO.UserBL.User objUser)
        {
            try
            {
                // Object initializers run in written order, so UploadData is computed first and
                // fills the message code, length, identifier and upload type before the header
                // parses them. If the template has no OdinUser entry, those fields keep their
                // earlier values, or stay empty on first use. Convert.ToInt16 of an empty string
                // throws FormatException.
                WriteToQueue(GenerateBytes(new tagMSMQUpload
                {
                    UploadData = CreateUploadData(objUser).ToCharArray(),
                    MsgHeader = new tagMessageHeader
                    {
                        TimeStamp = Convert.ToInt32(DateTime.Now.Subtract(new DateTime(1980, 1, 1)).TotalSeconds),
                        MsgCode = Convert.ToInt16(strMsgCode),
                        MsgLength = Convert.ToInt16(strMsgLength)
                    },

                    MessageIdentifier = Convert.ToInt32(strMessageIdentifier),
                    UploadType = Convert.ToInt16(strUploadType)
                }));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        private static string CreateUploadData(LORVETRO.UserBL.User userObj)
        {
            StringBuilder sbMsmqData = new StringBuilder();

            // Reads the template from disk on every call and needs HttpContext.Current, so it
            // works only inside a web request.
            XDocument objXml = XDocument.Load(System.IO.Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "EndUser", "DefaultODINUser.xml"));

            // Takes every OdinUser descendant of a VTSUserRegistraion root. With several entries,
            // the queue settings of the last one win, and the fields of every entry are appended
            // to the same output.
            var OdinUsers = from e in objXml.Elements("VTSUserRegistraion").Descendants("OdinUser")
                            select e;

            foreach (var user in OdinUsers)
            {
                // Each OdinUser needs all five attributes, because Attribute returns null when one
                // is absent.
                strQueuePath = user.Attribute("QUEUEPATH").Value;
                strMsgCode = user.Attribute("MSGCODE").Value;
                strUploadType = user.Attribute("UPLOADTYPE").Value;
                strMessageIdentifier = user.Attribute("MESSAGEIDENTIFIER").Value;
                strMsgLength = user.Attribute("MSGLENGTH").Value;

                // SetElementValue replaces the child element's value or appends the element if it
                // is absent. A null value removes the element, which also drops its field from the
                // output.
                user.SetElementValue("USERID", userObj.NewUserRegistrationId);
                user.SetElementValue("GROUPID", userObj.GroupId);
                user.SetElementValue("USERNAME", userObj.FirstName + " " + userObj.LastName);
                user.SetElementValue("PASSWORD", userObj.Password);
                user.SetElementValue("CATEGORY", Convert.ToString(userObj.Category));
                user.SetElementValue("ADDRESS1", userObj.AddressLine1);
                user.SetElementValue("ADDRESS2", userObj.AddressLine2);
                user.SetElementValue("CITY", userObj.City);
                user.SetElementValue("STATEPIN", userObj.PINCode);
                user.SetElementValue("MOBILENO", GenericBL.GenericMethods.UnCompress(userObj.MobileNo));
                user.SetElementValue("FAXNO", userObj.Fax);
                user.SetElementValue("EMAIL", GenericBL.GenericMethods.UnCompress(userObj.EMailId));
                // Status 2 maps to OPCODE 1, STATUS S and MAXBCASTSCRIPS -1. Any other status maps
                // to OPCODE 2, STATUS A and an empty MAXBCASTSCRIPS.
                if (userObj.Status == 2)
                {
                    user.SetElementValue("OPCODE", Convert.ToString(1));
                    user.SetElementValue("STATUS", "S");
                    user.SetElementValue("MAXBCASTSCRIPS", "-1");
                }
                else
                {
                    user.SetElementValue("OPCODE", Convert.ToString(2));
                    user.SetElementValue("STATUS", "A");
                    user.SetElementValue("MAXBCASTSCRIPS", "");
                }
            }

            // Takes every element below the OdinUser entries in document order, nested ones
            // included. A child element that has children therefore contributes both its own
            // concatenated Value and each child's value.
            var xmlInnerXml = from x in OdinUsers.DescendantNodes()
                              where x.NodeType == XmlNodeType.Element
                              select x;

            foreach (var item in xmlInnerXml)
            {
                // Adds a '|' after every value, the last one included. For example, USERID 101 and
                // GROUPID G1 give "101|G1|", and an empty element still leaves its separator.
                sbMsmqData.Append(((XElement)item).Value + '|');
            }
            return Convert.ToString(sbMsmqData);
        }

        #region Request Generator
        /// <summary>
        /// This function will generate the byte array from the data structure.
        /// </summary>
        /// <param name="pUploadStruct"></param>
        /// <returns></returns>
        private static byte[] GenerateBytes(tagMSMQUpload pUploadStruct)
        {
            // BitConverter writes in the machine's byte order, which is little-endian on common
            // platforms, so on those platforms each numeric field goes out low byte first.
            byte[] bsTimeStamp = BitConverter.GetBytes(pUploadStruct.MsgHeader.TimeStamp);
            byte[] bsMsgCode = BitConverter.GetBytes(pUploadStruct.MsgHeader.MsgCode);
            byte[] bsUploadType = BitConverter.GetBytes(pUploadStruct.UploadType);
            byte[] bsMessageIdentifier = BitConverter.GetBytes(pUploadStruct.MessageIdentifier);
            // Encoding.ASCII writes one byte per character and turns any non-ASCII character into
            // '?'.
            byte[] ssUploadData = System.Text.Encoding.ASCII.GetBytes(pUploadStruct.UploadData);
            byte[] bsMsgLength = BitConverter.GetBytes(pUploadStruct.MsgHeader.MsgLength);

            // A new array is zero-filled, so skipped ranges stay zero. The layout is: timestamp at
            // 0–3, unused 4–6, code at 7–8, unused 9–19, length at 20–21, unused 22–25, upload
            // type at 26–27, identifier at 28–31, and data at 32–2079.
            byte[] arrResult = new byte[2080];

            int iPointerIndex = 0;

            Buffer.BlockCopy(bsTimeStamp, 0, arrResult, iPointerIndex, bsTimeStamp.Length);

            iPointerIndex += 4;

            //Hard Coded field = 3
            iPointerIndex += 3;

            Buffer.BlockCopy(bsMsgCode, 0, arrResult, iPointerIndex, bsMsgCode.Length);

            iPointerIndex += 2;
            //Hard Coded Reserve field = 2
            iPointerIndex += 2;

            //Hard Coded Reserve field = 9
            iPointerIndex += 9;

            Buffer.BlockCopy(bsMsgLength, 0, arrResult, iPointerIndex, bsMsgLength.Length);

            iPointerIndex += 2;

            //Hard Coded field = 4
            iPointerIndex = iPointerIndex + 4;

            Buffer.BlockCopy(bsUploadType, 0, arrResult, iPointerIndex, bsUploadType.Length);
            iPointerIndex += 2;

            Buffer.BlockCopy(bsMessageIdentifier, 0, arrResult, iPointerIndex, bsMessageIdentifier.Length);
            iPointerIndex += 4;

            // Upload data longer than 2048 bytes would run past the buffer and makes BlockCopy
            // throw ArgumentException. Shorter data leaves the remaining bytes zero.
            Buffer.BlockCopy(ssUploadData, 0, arrResult, iPointerIndex, ssUploadData.Length);
            // This brings the index to 2080, the buffer length; the index is not read afterwards.
            iPointerIndex += 2048;

            return arrResult;
        }
        #endregion

        #region WriteToQueue
        /// <summary>
        /// This function will post the message to the message Queue.
        /// </summary>
        /// <param name="bapData"></param>
        private static void WriteToQueue(byte[] bapData)
        {
            // Uses the queue path stored by the most recent CreateUploadData call; the other
            // arguments go to QueueWriter as given.
            QueueWriter queueWriter = new QueueWriter(strQueuePath, QueueWriter.MessageFormat.ByteArray, "VTS", 80);

            queueWriter.WriteQueue(bapData);
        }
        #endregion
    }
}
