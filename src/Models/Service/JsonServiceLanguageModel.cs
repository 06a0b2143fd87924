/*
 * Groups the block entries of the JSON payload under one language value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralmevan.SSMLEditor.Models.Service
{
    [DataContract]
    public class JsonServiceLanguageModel
    {
        [DataMember(IsRequired = false)]
        public string Language { get; set; }

        [DataMember(IsRequired = false)]
        public List<JsonServiceBlockModel> Blocks { get; set; }
    }
}
