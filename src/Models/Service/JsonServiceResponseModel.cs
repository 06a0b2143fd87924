/*
 * Wraps the JSON payload: a success flag plus a list of languages, each holding its blocks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralmevan.SSMLEditor.Models.Service
{
    [DataContract]
    public class JsonServiceResponseModel
    {
        [DataMember(IsRequired = false)]
        public bool Success { get; set; }

        [DataMember(IsRequired = false)]
        public List<JsonServiceLanguageModel> Response { get; set; }
    }
}
