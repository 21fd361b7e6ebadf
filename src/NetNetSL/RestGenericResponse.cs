using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NetNetSL
{
    /// <summary>The answer of the REST (JSON) calls: a status and the messages that explain a refusal.</summary>
    [DataContract]
    public class RestGenericResponse
    {
        public RestGenericResponse()
        {
            ResponseStatus = true;
            Messages = new List<string>();
        }

        [DataMember]
        public bool ResponseStatus { get; set; }

        [DataMember]
        public List<string> Messages { get; set; }
    }
}
