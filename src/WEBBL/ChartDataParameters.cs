using System.Runtime.Serialization;

namespace WEBBL
{
    /// <summary>What the chart asks for: a scrip (market segment and token), the bar interval in minutes and a date range.</summary>
    [DataContract]
    public class ChartDataParameters
    {
        [DataMember]
        public int MarketSegmentId { get; set; }

        [DataMember]
        public int Token { get; set; }

        /// <summary>Minutes a bar covers (1, 5, 15, 60 ...; 1440 gives daily bars).</summary>
        [DataMember]
        public int Interval { get; set; }

        /// <summary>yyyy-MM-dd HH:mm:ss; empty for no bound.</summary>
        [DataMember]
        public string FromDate { get; set; }

        [DataMember]
        public string ToDate { get; set; }
    }
}
