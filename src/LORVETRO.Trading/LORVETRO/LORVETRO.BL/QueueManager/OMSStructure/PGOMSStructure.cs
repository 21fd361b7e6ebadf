/*
 * Declares the binary header for payment-gateway messages, packed with no padding in field order,
 * together with the message code it carries.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;


namespace LORVETRO.PG.OMSDepositStruct
{    
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    internal struct tagMessageHeader
    {
        [MarshalAs(UnmanagedType.I8)]
        public long lTimeStamp;

        /// <summary>
        /// ByValTStr counts the terminating null within SizeConst, so only one character of this
        /// string survives marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
        public string sAlphaChar;

        [MarshalAs(UnmanagedType.I2)]
        public PGMessageCode enumMsgCode;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 shortErrorCode;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] cTimeStamp1;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 shortMessageLength;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 shortMarketSegmentId;
    }

    internal enum PGMessageCode : short
    {
        PAYMENT_UPDATE=13000
    }    
}
