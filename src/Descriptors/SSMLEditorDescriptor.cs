/*
 * Supplies the TinyMCE editor for XhtmlString properties marked with the SSMLUIHint hint, and
 * swaps the editor's content stylesheet for the module's own semantics.css.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Cms.TinyMce.Core;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Shell;
using EPiServer.Shell.ObjectEditing;
using EPiServer.Shell.ObjectEditing.EditorDescriptors;

namespace Ralmevan.SSMLEditor.Descriptors
{
    [EditorDescriptorRegistration(TargetType = typeof(XhtmlString), UIHint = "SSMLUIHint")]
    public class SSMLEditorDescriptor : XhtmlStringEditorDescriptor
    {
        public override void ModifyMetadata(ExtendedMetadata metadata, IEnumerable<Attribute> attributes)
        {
            base.ModifyMetadata(metadata, attributes);
            // With no "settings" key, FirstOrDefault returns a default pair whose Value is null,
            // so the type check fails and the metadata stays unchanged.
            var settings = metadata.EditorConfiguration.FirstOrDefault(x => x.Key == "settings");
            if (settings.Value is Dictionary<string, Object> settingsDictionary)
            {
                // Dictionary.Add throws on an existing key, so the old entry must be removed
                // first.
                settingsDictionary.Remove("content_css");
                var ssmlCssPath = Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/2.0.0/clientResources/TinyMce/Styles/semantics.css";
                settingsDictionary.Add("content_css", ssmlCssPath);
            }
        }

        public SSMLEditorDescriptor(ServiceAccessor<TinyMceConfiguration> tinyMceConfiguration) : base(tinyMceConfiguration)
        {
        }
    }
}
