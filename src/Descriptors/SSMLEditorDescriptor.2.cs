/*
 * TinyMCE editor descriptor for XhtmlString properties marked with UIHint "SSMLUIHint". It keeps
 * the standard TinyMCE configuration and replaces only the editor's content_css with the module's
 * semantics stylesheet. The constructor passes the configuration accessor straight to the base
 * descriptor.
 */
using EPiServer.Cms.TinyMce.Core;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer.Shell;
using EPiServer.Shell.ObjectEditing.EditorDescriptors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralmevan.SSMLEditor.Descriptors
{
    [EditorDescriptorRegistration(TargetType = typeof(XhtmlString), UIHint = "SSMLUIHint")]
    public class SSMLEditorDescriptor : XhtmlStringEditorDescriptor
    {
        public override void ModifyMetadata(EPiServer.Shell.ObjectEditing.ExtendedMetadata metadata, IEnumerable<Attribute> attributes)
        {
            base.ModifyMetadata(metadata, attributes);

            // If no "settings" entry exists, FirstOrDefault returns a default pair whose Value is
            // null, so the type test below fails and the metadata stays unchanged.
            var settings = metadata.EditorConfiguration.FirstOrDefault(x => x.Key == "settings");

            if (settings.Value is Dictionary<string, object> configSettings)
            {
                // Remove comes before Add because Dictionary.Add throws when the key is already
                // present.
                configSettings.Remove("content_css");
                var cssFile = $"{Paths.ProtectedRootPath}Ralmevan.SSMLEditor/ClientResources/TinyMce/Styles/semantics.css";
                configSettings.Add("content_css", cssFile);
            }
        }

        public SSMLEditorDescriptor(ServiceAccessor<TinyMceConfiguration> tinyMceConfiguration)
            : base(tinyMceConfiguration)
        { }
    }
}
