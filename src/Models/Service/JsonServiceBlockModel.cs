/*
 * Describes one block in the JSON payload: its name, its project flow name and its content as a
 * string.
 */
using System.Runtime.Serialization;

namespace Ralmevan.SSMLEditor.Models.Service
{
    [DataContract]
    public class JsonServiceBlockModel
    {
        [DataMember(IsRequired = false)]
        public string Name { get; set; }

        [DataMember(IsRequired = false)]
        public string ProjectFlowName { get; set; }

        [DataMember(IsRequired = false)]
        public string Content { get; set; }
    }
}
