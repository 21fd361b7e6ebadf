namespace MSMQHandler
{
    /// <summary>
    /// Body format of a message written by OrdrEQueuewriter.
    /// Binary and AC_MQ_BYTE_ARRAY carry the bytes as they are (the fixed-layout structures the OMS and the banks read);
    /// Unicode carries the bytes' ASCII text as UTF-16.
    /// </summary>
    public enum MessageFormat
    {
        Binary,
        AC_MQ_BYTE_ARRAY,
        Unicode
    }
}
