/*
 * Defines a fixed binary message header whose fields are laid out in declared order with no
 * padding, so it can be converted to or from raw bytes through interop marshalling.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;
using System.Net.Sockets;

namespace LORVETRO.EndUserDetails
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    struct tagMessageHeader
    {
        /// <summary>
        /// The signed int is marshalled as an unsigned four-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public int TimeStamp;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] Filler1;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 MsgCode;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 Filler2;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public char[] Filler3;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 MsgLength;

        [MarshalAs(UnmanagedType.I4)]
        public int Filler4;
    }
}
