/*
 * Exercises editing-time hooks. The descriptor's ModifyMetadata fills the TinyMCE configuration
 * for SSMLEditorBlock.Content, and the test then checks the plugin count and the toolbar, and
 * checks that the example site serves every asset URL named there. The second test finds the
 * selection factory through the SelectOne attribute on ProjectFlowName, saves two flows through
 * the editor and expects the factory to list stored flows sorted.
 */
using System.Net;
using System.Reflection;
using EPiServer.Cms.TinyMce.Core;
using EPiServer.ServiceLocation;
using EPiServer.Shell.ObjectEditing;
using Microsoft.Extensions.DependencyInjection;
using Ralmevan.SSMLEditor.Descriptors;
using Ralmevan.SSMLEditor.Models;
using Xunit;

namespace Ralmevan.SSMLEditor.Tests;

public class EditingTests
{
    [Fact]
    public async Task ContentGetsTheSsmlProfileAndTheSiteServesEveryFileItNames()
    {
        // The descriptor is built by hand, so it reads the TinyMCE configuration from the site's
        // own service container.
        var descriptor = new SSMLEditorDescriptor(Site.Example.Services.GetRequiredService<ServiceAccessor<TinyMceConfiguration>>());
        var metadata = new ExtendedMetadata { ContainerType = typeof(SSMLEditorBlock), PropertyName = nameof(SSMLEditorBlock.Content) };

        descriptor.ModifyMetadata(metadata, []);

        var settings = (Dictionary<string, object>)metadata.EditorConfiguration["settings"];
        var plugins = (Dictionary<string, string>)settings["external_plugins"];
        Assert.Equal(9, plugins.Count);
        // Every plugin key except testvoiceplugin must appear somewhere in the toolbar string.
        Assert.All(plugins.Keys.Where(x => x != "testvoiceplugin"), x => Assert.Contains(x, (string)settings["toolbar"]));
        var client = Site.Example.CreateClient();
        // content_css is appended so the stylesheet is fetched along with the plugins, and each
        // URL must answer 200.
        foreach (var url in plugins.Values.Append((string)settings["content_css"]))
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(url)).StatusCode);
    }

    [Fact]
    public async Task FlowChoicesAreTheStoredFlowsSorted()
    {
        // The Zz and Aa prefixes fix the sort order whatever the random suffix is, and saving the
        // later name first means insertion order alone cannot pass.
        var (later, earlier) = ("Zz" + Site.NewFlowName(), "Aa" + Site.NewFlowName());
        var admin = Site.Example.CreateClient();
        await admin.Post("Save", ("SSMLProjectFlowName", later));
        await admin.Post("Save", ("SSMLProjectFlowName", earlier));

        var selectOne = typeof(SSMLEditorBlock).GetProperty(nameof(SSMLEditorBlock.ProjectFlowName))!.GetCustomAttribute<SelectOneAttribute>()!;
        var factory = (ISelectionFactory)Activator.CreateInstance(selectOne.SelectionFactoryType)!;
        var flows = factory.GetSelections(new ExtendedMetadata()).Select(x => (string)x.Value).ToList();

        // Passes only if the list already equals its sorted copy under the default string
        // comparer.
        Assert.Equal(flows.Order(), flows);
        Assert.Contains(earlier, flows);
        Assert.Contains(later, flows);
    }
}
