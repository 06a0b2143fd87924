using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralmevan.SSMLEditor.Models.Service
{
    /// <summary>
    /// The data serialized/deserialized from the external SSML service
    /// </summary>
    [DataContract]
    public class JsonServiceLanguageModel
    {
        /// <summary>
        /// The language
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Language { get; set; }

        /// <summary>
        /// The blocks
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<JsonServiceBlockModel> Blocks { get; set; }
    }
}
