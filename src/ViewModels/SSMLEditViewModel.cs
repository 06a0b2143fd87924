/*
 * Carries an SSML entry's identifiers for the edit view, matching DdsReader's GetItem overloads by
 * long, Guid and string, plus its flow name, previous URL and duplicate flag.
 */
using System;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Factories;

namespace Ralmevan.SSMLEditor.ViewModels
{
    public class SSMLEditViewModel
    {
        public long StoreId { get; set; }
        public Guid ExternalId { get; set; }
        public string StringId { get; set; }
        public string SSMLProjectFlowName { get; set; }
        public string PreviousUrl { get; set; }
        public bool Duplicate { get; set; }
    }
}
