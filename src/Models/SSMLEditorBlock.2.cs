using System.ComponentModel.DataAnnotations;
using EPiServer.Core;
using EPiServer.DataAnnotations;
using EPiServer.Shell.ObjectEditing;
using Ralmevan.SSMLEditor.SelectionFactory;

namespace Ralmevan.SSMLEditor.Models
{
    /// <summary>
    /// SSML Editor Block used within the CMS
    /// </summary>
    [ContentType(DisplayName = "SSML Editor Block", Description = "SSML Editor Block With CSS Styles", GroupName = "Information", GUID = "{E8D85C0C-63FA-4A37-B770-6C700C428A97}")]
    public class SSMLEditorBlock : BlockData
    {
        /// <summary>
        /// Project Flow Name for SSML
        /// </summary>
        [Display(GroupName = "Information", Order = 100, Name = "Project Flow Name")]
        [SelectOne(SelectionFactoryType = typeof(ProjectFlowSelectionFactory))]
        [CultureSpecific]
        [Required]
        public virtual string ProjectFlowName { get; set; }

        /// <summary>
        /// SSML main content exposed as a property to the client side
        /// </summary>
        [Display(GroupName = "Information", Order = 200)]
        [CultureSpecific]
        [UIHint("SSMLUIHint")]
        public virtual XhtmlString Content { get; set; }
    }
}
