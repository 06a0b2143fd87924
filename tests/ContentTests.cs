/*
 * Checks the JSON that the site serves under /SSMLContent, where every reply carries a success
 * flag and a response payload. BlocksByLanguage fetches a URL, asserts success and regroups the
 * response array into a map from language code to that language's blocks. The tests then compare
 * block names and content. The not-found case reads the raw response instead, because it expects a
 * failing status.
 */
using System.Net;
using System.Text.Json;
using Xunit;

namespace Ralmevan.SSMLEditor.Tests;

public class ContentTests
{
    private readonly HttpClient client = Site.Example.CreateClient();

    /// <summary>
    /// ToDictionary throws on a repeated language key, so two response entries for one language
    /// fail the test here.
    /// </summary>
    private async Task<Dictionary<string, JsonElement[]>> BlocksByLanguage(string url)
    {
        var reply = JsonDocument.Parse(await client.GetStringAsync(url)).RootElement;
        Assert.True(reply.GetProperty("success").GetBoolean());
        return reply.GetProperty("response").EnumerateArray()
            .ToDictionary(x => x.GetProperty("language").GetString()!, x => x.GetProperty("blocks").EnumerateArray().ToArray());
    }

    private static string Text(JsonElement block, string property) => block.GetProperty(property).GetString()!;

    [Fact]
    public async Task EachLanguageGetsItsOwnPublishedReadableBlocks()
    {
        var blocks = await BlocksByLanguage("/SSMLContent");

        // Assert.Equal compares sequences in order, so blocks must arrive as Greeting then
        // Payment, which lets index 0 below mean Greeting.
        Assert.Equal(["Greeting", "Payment"], blocks["en"].Select(x => Text(x, "name")));
        Assert.Equal(["Greeting", "Payment"], blocks["sv"].Select(x => Text(x, "name")));
        Assert.Contains("Welcome</emphasis>", Text(blocks["en"][0], "content"));
        Assert.Contains("Välkommen</emphasis>", Text(blocks["sv"][0], "content"));
    }

    [Fact]
    public async Task LanguageAndFlowNarrowTheBlocks()
    {
        // The route asks for "welcome" while the block reports "Welcome", so the flow match is
        // expected to ignore case.
        var blocks = await BlocksByLanguage("/SSMLContent/Index/welcome?language=sv");

        // The inner Single demands exactly one language group, and the outer Single demands
        // exactly one block in it.
        var swedish = Assert.Single(Assert.Single(blocks).Value);
        Assert.Equal("Welcome", Text(swedish, "projectFlowName"));
        Assert.Contains("Välkommen", Text(swedish, "content"));
    }

    [Fact]
    public async Task NoMatchingBlockAnswersContentNotFound()
    {
        var response = await client.GetAsync("/SSMLContent/Index/NoSuchFlow");

        // A flow with no block comes back as 500, with the message under "response".
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        var reply = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        Assert.False(reply.GetProperty("success").GetBoolean());
        Assert.Equal("Content not found", reply.GetProperty("response").GetString());
    }
}
