namespace LORVETRO.MF
{
    /// <summary>
    /// Market segments of the mutual-fund exchanges (ids after the trading segments that Utility.GetExchangeName knows).
    /// </summary>
    public enum MFMarketSegment
    {
        mfNSEMFII = 27,
        mfBSEMFII = 28
    }
}
