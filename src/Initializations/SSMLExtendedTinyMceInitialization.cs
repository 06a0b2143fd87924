/*
 * Gives the SSMLEditorBlock Content property its own TinyMCE profile for editing SSML markup. The
 * module depends on TinyMceInitialization so these settings are applied after the base TinyMCE
 * registration. Initialize and Uninitialize do nothing, and all the work happens in
 * ConfigureContainer. The settings chain starts from an empty profile, hides the menubar, sizes
 * the editor to 600 by 300, and adds the built-in code plugin plus nine external plugins served
 * from the module's protected client resources. It then sets a toolbar and takes effect only
 * through the final For mapping, so it applies to that one property.
 */
using EPiServer.Cms.TinyMce.Core;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.ServiceLocation;
using EPiServer.Shell;
using Ralmevan.SSMLEditor.Models;

namespace Ralmevan.SSMLEditor.Initializations
{
    /// <summary>
    /// Initialize the SSML tiny MCE editor
    /// </summary>
    [ModuleDependency(typeof(TinyMceInitialization))]
    public class SSMLExtendedTinyMceInitialization : IConfigurableModule, IInitializableModule
    {
        /// <summary>
        /// Initilize the module
        /// </summary>
        /// <param name="context"></param>
        public void Initialize(InitializationEngine context) { }

        /// <summary>
        /// The uninitilize
        /// </summary>
        /// <param name="context"></param>
        public void Uninitialize(InitializationEngine context) { }

        /// <summary>
        /// Configure the container
        /// </summary>
        /// <param name="context"></param>
        public void ConfigureContainer(ServiceConfigurationContext context)
        {
            context.Services.Configure<TinyMceConfiguration>(config =>
            {
                // Empty() avoids inheriting the default toolbar and plugins, and DisableToolbar
                // clears any toolbar before Toolbar sets the single row used here. The
                // extended_valid_elements list, where [*] allows any attribute, stops TinyMCE's
                // schema from stripping these SSML tags, including the namespaced amazon:effect
                // and say-as, when content is loaded or saved.
                var tinyMceSetting = config.Empty()
                    .DisableMenubar()
                    .DisableToolbar()
                    .Width(600)
                    .Height(300)
                    .AddPlugin("code")
                    .AddExternalPlugin("emphasisplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/Emphasis/plugin.js")
                    .AddExternalPlugin("amazoneffectplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/AmazonEffect/plugin.js")
                    .AddExternalPlugin("breakplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/Break/plugin.js")
                    .AddExternalPlugin("langplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/Lang/plugin.js")
                    .AddExternalPlugin("prosodyplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/Prosody/plugin.js")
                    .AddExternalPlugin("sayasplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/SayAs/plugin.js")
                    .AddExternalPlugin("subplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/Sub/plugin.js")
                    .AddExternalPlugin("voiceplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/Voice/plugin.js")
                    .AddExternalPlugin("testvoiceplugin", Paths.ProtectedRootPath + "Ralmevan.SSMLEditor/ClientResources/TinyMce/Plugins/TestVoice/plugin.js")
                    .Toolbar("code | emphasisplugin amazoneffectplugin breakplugin langplugin prosodyplugin sayasplugin subplugin voiceplugin")
                    .AddSetting("extended_valid_elements", "emphasis[*],amazon:effect[*],break[*],lang[*],prosody[*],say-as[*],sub[*],voice[*]");

                // Map content property to block type
                config.For<SSMLEditorBlock>(x => x.Content, tinyMceSetting);
            });
        }
    }
}
