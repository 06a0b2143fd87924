using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralmevan.SSMLEditor.Models.Service
{
    /// <summary>
    /// The data serialized/deserialized from the external SSML service
    /// </summary>
    [DataContract]
    public class JsonServiceResponseModel
    {
        /// <summary>
        /// The success flag
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool Success { get; set; }

        /// <summary>
        /// The languages with their blocks
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<JsonServiceLanguageModel> Response { get; set; }
    }
}
