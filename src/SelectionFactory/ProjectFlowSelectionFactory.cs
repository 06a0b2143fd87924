/*
 * Builds the Project Flow Name dropdown from every DdsSSMLModel record in the Dynamic Data Store.
 * Each stored name is used as both label and value, and the options are sorted by value.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Shell.ObjectEditing;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Factories;

namespace Ralmevan.SSMLEditor.SelectionFactory
{
    /// <summary>
    /// Gets the user Project Flows
    /// </summary>
    public class ProjectFlowSelectionFactory : ISelectionFactory
    {
        /// <summary>
        /// Get the selections
        /// </summary>
        /// <param name="metadata">The metadata</param>
        /// <returns>the selection items</returns>
        public IEnumerable<ISelectItem> GetSelections(ExtendedMetadata metadata)
        {
            var items = new List<SelectItem>();
            // GetAllItems returns null when no store exists for the type, so the check below
            // covers a missing store as well as an empty one.
            var list = DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>();

            if (list != null && list.Any())
            {
                foreach (var item in list)
                {
                    items.Add(new SelectItem
                    {
                        Text = item.SSMLProjectFlowName,
                        Value = item.SSMLProjectFlowName
                    });
                }
            }

            // A missing or empty store yields an empty sequence rather than null, and duplicate
            // stored names appear as duplicate options.
            return items.OrderBy(x => x.Value);
        }
    }
}
