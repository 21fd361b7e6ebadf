using System;
using System.Web;
using System.Runtime.InteropServices;
using System.Net.Sockets;

namespace LORVETRO.EndUserDetails
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    struct tagMessageHeader
    {
        [MarshalAs(UnmanagedType.U4)]
        public int TimeStamp;

        public char[] Filler1;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 MsgCode;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 Filler2;

        public char[] Filler3;

        [MarshalAs(UnmanagedType.I2)]
        public Int16 MsgLength;

        [MarshalAs(UnmanagedType.I8)]
        public long Filler4;
    }
}
