using System.Runtime.Serialization;

namespace Ralmevan.SSMLEditor.Models.Service
{
    /// <summary>
    /// The data serialized/deserialized from the external SSML service
    /// </summary>
    [DataContract]
    public class JsonServiceBlockModel
    {
        /// <summary>
        /// The name
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Name { get; set; }

        /// <summary>
        /// The project flow name
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ProjectFlowName { get; set; }

        /// <summary>
        /// The content
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Content { get; set; }
    }
}
