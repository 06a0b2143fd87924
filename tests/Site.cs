using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Xunit;

// The flow store lives for the whole process, and Delete all clears every unused flow in it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralmevan.SSMLEditor.Tests;

/// <summary>
/// The example site, with settings laid over its appsettings.json.
/// </summary>
public static class Site
{
    public static readonly WebApplicationFactory<Program> Example = new();

    public static HttpClient With(params (string Key, string Value)[] settings) =>
        Example.WithWebHostBuilder(builder => builder.ConfigureAppConfiguration((_, config) =>
            config.AddInMemoryCollection(settings.ToDictionary(x => x.Key, x => (string)x.Value)))).CreateClient();

    public static HttpClient AsUserInRole(string role) => With(("Cms:User:Roles:0", role));

    public static string NewFlowName() => "Flow" + Guid.NewGuid().ToString("N")[..8];

    /// <summary>Posts form fields to an SSML Editor action and returns its JSON reply.</summary>
    public static async Task<JsonElement> Post(this HttpClient client, string action, params (string Key, string Value)[] form)
    {
        var response = await client.PostAsync("/SSMLEditor/" + action, new FormUrlEncodedContent(form.ToDictionary(x => x.Key, x => x.Value)));
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }
}
