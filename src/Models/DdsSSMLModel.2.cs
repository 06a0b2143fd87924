/*
 * Persists SSML project flow names as records in the Dynamic Data Store.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace Ralmevan.SSMLEditor.Models
{
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public class DdsSSMLModel : IDynamicData
    {
        public Identity Id { get; set; }

        /// <summary>
        /// The first indexed property is the key that DdsReader's SaveOrUpdate and string GetItem
        /// match on.
        /// </summary>
        [EPiServerDataIndex]
        public string SSMLProjectFlowName { get; set; }
    }
}
