/*
 * Registers the edit UI for SSMLEditorBlock with the shared-block icon, so it opens in the form
 * editing view by default.
 */
using EPiServer.Shell;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Descriptors
{
    [UIDescriptorRegistration]
    public class SSMLEditorBlockDescriptor : UIDescriptor<SSMLEditorBlock>
    {
        public SSMLEditorBlockDescriptor()
            : base("epi-iconObjectSharedBlock")
        {
            DefaultView = "formedit";
        }
    }
}
