/*
 * Checks that the home page shows the SSML Editor menu link for the default client but hides it
 * from a WebEditors user.
 */
using Xunit;

namespace Ralmevan.SSMLEditor.Tests;

public class MenuTests
{
    [Fact]
    public async Task AdminMenuLinksTheEditorForAdministratorsOnly()
    {
        var link = "<a href=\"/SSMLEditor/Index\">SSML Editor</a>";
        Assert.Contains(link, await Site.Example.CreateClient().GetStringAsync("/"));
        Assert.DoesNotContain(link, await Site.AsUserInRole("WebEditors").GetStringAsync("/"));
    }
}
