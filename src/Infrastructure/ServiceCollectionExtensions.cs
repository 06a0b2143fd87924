/*
 * Registers the SSML editor with the service collection. It adds a TinyMCE profile for
 * SSMLEditorBlock.Content with plugins for SSML tags, a scoped IDdsReader, an authorization policy
 * named "SSMLEditor" and a protected shell module entry. The parameterless overload supplies a
 * policy that demands the Administrators role. The other overload lets the caller pass its own
 * policy rules.
 */
using EPiServer.Cms.TinyMce.Core;
using EPiServer.Shell;
using EPiServer.Shell.Modules;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Readers;

namespace Ralmevan.SSMLEditor.Infrastructure
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Default policy rule: only users in the Administrators role pass.
        /// </summary>
        private static readonly Action<AuthorizationPolicyBuilder> DefaultAuthorizationPolicyConfig = p => p.RequireRole("Administrators");

        public static IServiceCollection AddSSMLEditor(
            this IServiceCollection services)
        {
            return services.AddSSMLEditor(DefaultAuthorizationPolicyConfig);
        }

        public static IServiceCollection AddSSMLEditor(
            this IServiceCollection services, Action<AuthorizationPolicyBuilder> policyConfig)
        {
            services.Configure<TinyMceConfiguration>(config => {
                // Starts from an empty profile and turns off the default menubar and toolbar, so
                // the Toolbar call sets the only buttons shown. Each plugin script is resolved
                // from this assembly's client resources, and the toolbar names must match the
                // names given to AddExternalPlugin. The extended_valid_elements list, with [*] on
                // each tag, lets TinyMCE keep these SSML tags and all their attributes instead of
                // stripping them as unknown HTML.
                TinyMceSettings settings = config.Empty()
                .DisableMenubar()
                .DisableToolbar()
                .Width(600)
                .Height(300)
                .AddPlugin("code")
                .AddExternalPlugin("emphasisplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/Emphasis/plugin.js"))
                .AddExternalPlugin("amazoneffectplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/AmazonEffect/plugin.js"))
                .AddExternalPlugin("breakplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/Break/plugin.js"))
                .AddExternalPlugin("langplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/Lang/plugin.js"))
                .AddExternalPlugin("prosodyplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/Prosody/plugin.js"))
                .AddExternalPlugin("sayasplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/SayAs/plugin.js"))
                .AddExternalPlugin("subplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/Sub/plugin.js"))
                .AddExternalPlugin("voiceplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/Voice/plugin.js"))
                .AddExternalPlugin("testvoiceplugin", Paths.ToClientResource(typeof(ServiceCollectionExtensions).Assembly, "clientResources/TinyMce/Plugins/TestVoice/plugin.js"))
                .Toolbar("code | emphasisplugin amazoneffectplugin breakplugin langplugin prosodyplugin sayasplugin subplugin voiceplugin")
                .AddSetting("extended_valid_elements", "emphasis[*],amazon:effect[*],break[*],lang[*],prosody[*],say-as[*],sub[*],voice[*]");

                // Binds the profile to the Content property of SSMLEditorBlock alone, so other
                // rich-text properties keep their own settings.
                config.For<SSMLEditorBlock>(x => x.Content, settings);
            });

            // IDdsReader is scoped here, while DdsReaderFactory keeps its own static DdsReader.
            // DdsReader has no fields, so the two instances share no state beyond the store
            // factory.
            return services
                .AddScoped<IDdsReader, DdsReader>()
                .AddAuthorization(options =>
                    options.AddPolicy(Constants.AuthorizationPolicyName, policyConfig)
                )
                .Configure<ProtectedModuleOptions>(
                    options =>
                    {
                        // Stops the module from being listed twice when AddSSMLEditor runs more
                        // than once or the module is already present; the name is compared
                        // ignoring case.
                        if (!options.Items.Any(module =>
                                module.Name.Equals(Constants.ModuleName, StringComparison.OrdinalIgnoreCase)))
                        {
                            options.Items.Add(new ModuleDetails { Name = Constants.ModuleName });
                        }
                    });
        }
    }
}
