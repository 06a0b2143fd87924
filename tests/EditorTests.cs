/*
 * Drives the SSML Editor admin actions over HTTP through Site.Post and checks their effect by
 * reading DdsSSMLModel items through DdsReaderFactory.Instance. Fresh names from NewFlowName keep
 * each test's flows apart in the shared store. StoreIdOf turns a flow name into the StoreId that
 * the Save and Delete forms use to target an existing record. Refusals still answer JSON, so
 * AssertRefused reads the success flag and the message rather than a status code.
 */
using System.Net;
using System.Text.Json;
using Ralmevan.SSMLEditor.Models;
using Ralmevan.SSMLEditor.Repositories.Factories;
using Xunit;

namespace Ralmevan.SSMLEditor.Tests;

public class EditorTests
{
    private readonly HttpClient admin = Site.Example.CreateClient();

    /// <summary>
    /// Single throws when the name is missing or stored twice, so this also checks that the name is
    /// unique.
    /// </summary>
    private static string StoreIdOf(string name) =>
        DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>().Single(x => x.SSMLProjectFlowName == name).Id.StoreId.ToString();

    private static bool IsStored(string name) =>
        DdsReaderFactory.Instance.GetAllItems<DdsSSMLModel>().Any(x => x.SSMLProjectFlowName == name);

    /// <summary>
    /// The editor actions report refusals under "message", unlike the content API, which uses
    /// "response".
    /// </summary>
    private static void AssertRefused(JsonElement reply, string message)
    {
        Assert.False(reply.GetProperty("success").GetBoolean());
        Assert.Equal(message, reply.GetProperty("message").GetString());
    }

    [Fact]
    public async Task ScreenListsTheSavedFlows()
    {
        var (first, second) = (Site.NewFlowName(), Site.NewFlowName());
        await admin.Post("Save", ("SSMLProjectFlowName", first));
        await admin.Post("Save", ("SSMLProjectFlowName", second));

        var screen = await admin.GetStringAsync("/SSMLEditor/Index");
        // Each saved flow is expected to appear as an input value attribute on the screen.
        Assert.Contains($"value=\"{first}\"", screen);
        Assert.Contains($"value=\"{second}\"", screen);
    }

    [Fact]
    public async Task ScreenOpensForCmsAdminsAndIsRefusedToEditors()
    {
        // Only the configured role differs between these two clients, so the 200 versus 403
        // outcome depends on the role alone.
        Assert.Equal(HttpStatusCode.OK, (await Site.AsUserInRole("CmsAdmins").GetAsync("/SSMLEditor/Index")).StatusCode);
        var response = await Site.AsUserInRole("WebEditors").GetAsync("/SSMLEditor/Index");
        Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
    }

    [Fact]
    public async Task SaveRefusesEmptyAndDuplicateNames()
    {
        var name = Site.NewFlowName();
        await admin.Post("Save", ("SSMLProjectFlowName", name));

        AssertRefused(await admin.Post("Save", ("SSMLProjectFlowName", "")), "Project can't be empty");
        // The upper-cased copy is refused, so the duplicate check ignores case.
        AssertRefused(await admin.Post("Save", ("SSMLProjectFlowName", name.ToUpperInvariant())), "The Project is duplicated.");
        // Sending the record's own StoreId makes this a rename of that record, and the duplicate
        // check lets it keep its own name.
        var renameToOwnName = await admin.Post("Save", ("StoreId", StoreIdOf(name)), ("SSMLProjectFlowName", name));
        Assert.True(renameToOwnName.GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task RenamingAFlowMovesItsBlocksToTheNewName()
    {
        var (oldName, newName) = (Site.NewFlowName(), Site.NewFlowName());
        // A separate host adds block 10, whose ProjectFlowName is oldName, so the rename has a
        // block to carry along.
        var site = Site.With(("Cms:Blocks:10:Id", "10"), ("Cms:Blocks:10:Language", "en"), ("Cms:Blocks:10:Name", "Moved"),
            ("Cms:Blocks:10:Type", typeof(SSMLEditorBlock).AssemblyQualifiedName!), ("Cms:Blocks:10:Properties:ProjectFlowName", oldName));
        await site.Post("Save", ("SSMLProjectFlowName", oldName));

        // The rename is the Save with StoreId that targets oldName's record.
        await site.Post("Save", ("StoreId", StoreIdOf(oldName)), ("SSMLProjectFlowName", newName));

        Assert.Contains("\"name\":\"Moved\"", await site.GetStringAsync($"/SSMLContent/Index/{newName}"));
        // No block remains under the old name, so it now gets the not-found 500.
        Assert.Equal(HttpStatusCode.InternalServerError, (await site.GetAsync($"/SSMLContent/Index/{oldName}")).StatusCode);
    }

    [Fact]
    public async Task DeleteRefusesAFlowThatAPublishedBlockUses()
    {
        var unused = Site.NewFlowName();
        // Welcome may already exist, since the replies are ignored here; StoreIdOf still needs
        // exactly one record with that name.
        await admin.Post("Save", ("SSMLProjectFlowName", "Welcome"));
        await admin.Post("Save", ("SSMLProjectFlowName", unused));

        // The refusal names the flow that is still in use.
        AssertRefused(await admin.Post("Delete", ("id", StoreIdOf("Welcome"))),
            "The project Welcome cannot be deleted because there are blocks associated to it.");
        Assert.True((await admin.Post("Delete", ("id", StoreIdOf(unused)))).GetProperty("success").GetBoolean());
        Assert.False(IsStored(unused));
    }

    [Fact]
    public async Task DeleteAllRemovesOnlyUnusedFlows()
    {
        var unused = Site.NewFlowName();
        await admin.Post("Save", ("SSMLProjectFlowName", "Checkout"));
        await admin.Post("Save", ("SSMLProjectFlowName", unused));

        // DeleteAll takes no form fields and is expected to keep Checkout while dropping the
        // unused flow.
        Assert.True((await admin.Post("DeleteAll")).GetProperty("success").GetBoolean());
        Assert.True(IsStored("Checkout"));
        Assert.False(IsStored(unused));
    }
}
