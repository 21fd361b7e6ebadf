using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NetNetSL
{
    /// <summary>The answer of every terminal service operation (WCF data contract read by the Silverlight/HTML5 client).</summary>
    [DataContract]
    [KnownType(typeof(Dictionary<string, string>))]
    [KnownType(typeof(List<Dictionary<string, string>>))]
    public class WebGenericResponse
    {
        /// <summary>True when the operation did its work.</summary>
        [DataMember]
        public bool ResponseStatus { get; set; }

        /// <summary>A single answer, a message, or the compressed rows (see CommonMethods.ProcessResponseForSL).</summary>
        [DataMember]
        public string ResponseString { get; set; }

        /// <summary>One record as field name/value pairs.</summary>
        [DataMember]
        public Dictionary<string, string> ResponseDictionary { get; set; }

        /// <summary>The rows of the answer, each as field name/value pairs.</summary>
        [DataMember]
        public List<Dictionary<string, string>> ResponseDictList { get; set; }

        /// <summary>Any other value of the answer.</summary>
        [DataMember]
        public object ResponseObject { get; set; }
    }
}
