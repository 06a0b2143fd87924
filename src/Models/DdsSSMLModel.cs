/*
 * Holds one project flow name per Dynamic Data Store entry, with the name as the indexed lookup
 * key.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace Ralmevan.SSMLEditor.Models
{
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public class DdsSSMLModel : IDynamicData
    {
        public Identity Id { get; set; }

        [EPiServerDataIndex()]
        public string SSMLProjectFlowName { get; set; }
    }
}
