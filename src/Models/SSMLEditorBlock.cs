/*
 * Declares the editor's content block: a required, per-language project flow name and a rich-text
 * SSML body.
 */
using EPiServer.Core;
using EPiServer.DataAnnotations;
using EPiServer.Shell.ObjectEditing;
using System.ComponentModel.DataAnnotations;
using Ralmevan.SSMLEditor.SelectionFactory;

namespace Ralmevan.SSMLEditor.Models
{
    [ContentType(DisplayName = "SSML Editor Block", GUID = "{E8D85C0C-63FA-4A37-B770-6C700C428A97}", Description = "SSML Editor Block With CSS Styles", GroupName = "Information")]
    public class SSMLEditorBlock : BlockData
    {
        /// <summary>
        /// The editor picks one value from the list that ProjectFlowSelectionFactory supplies, and
        /// each language version stores its own choice.
        /// </summary>
        [Display(GroupName = "Information", Order = 100, Name = "Project Flow Name")]
        [CultureSpecific]
        [Required]
        [SelectOne(SelectionFactoryType = typeof(ProjectFlowSelectionFactory))]
        public virtual string ProjectFlowName { get; set; }

        /// <summary>
        /// The TinyMCE profile registered in AddSSMLEditor is bound to this property, so only this
        /// field gets the SSML buttons.
        /// </summary>
        [Display(GroupName = "Information", Order = 200)]
        [CultureSpecific]
        [UIHint("SSMLUIHint")]
        public virtual XhtmlString Content { get; set; }
    }
}
