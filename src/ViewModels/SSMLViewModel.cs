/*
 * Wraps a list of DdsSSMLModel records, the shape that GetSSMLAllEntries returns, for display.
 */
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Factories;
using System.Collections.Generic;

namespace Ralmevan.SSMLEditor.ViewModels
{
    public class SSMLViewModel
    {
        public List<DdsSSMLModel> Items { get; set; }
    }
}
