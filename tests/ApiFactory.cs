/*
 * Hosts the program in-process for tests, with its ERP file path and mail pickup directory moved
 * under a temporary root that belongs to this factory instance. The root is deleted when the
 * factory is disposed. The "api" collection fixture shares one factory across every test class in
 * that collection, so the host, the database and the folder last for the whole collection. Caller
 * builds clients that send caller headers on every request. The extension methods turn a response
 * task into an assertion of success or of a 400 with a given message, or read JSON after asserting
 * success.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace TelleTor.Tests;

/// <summary>The real program in-process (API.TelleTor.Program, the real Startup) on this machine's MariaDB; files and mails go to a folder of its own.</summary>
public class ApiFactory : WebApplicationFactory<API.TelleTor.Program>
{
    /// <summary>
    /// The first eight hex characters of a fresh GUID give each factory its own folder, so separate
    /// runs do not read each other's mails or files.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "telletor-tests-" + Guid.NewGuid().ToString("N")[..8]);
    public string MailFolder => Path.Combine(Root, "mail");

    protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder)
    {
        // These in-memory values are added as a later configuration source, so they take
        // precedence over the same keys from earlier sources.
        builder.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["ConnectionData:ErpPhysicalPath"] = Path.Combine(Root, "erp"),
            ["Mail:PickupDirectory"] = MailFolder,
        }));
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // Runs after the host is disposed, so the recursive delete removes the mail and erp
        // subfolders once the server no longer uses them.
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
    }

    /// <summary>The last mail delivered to the address whose text holds the given part, or null.</summary>
    public string Mail(string address, string part) => Directory.Exists(MailFolder)
        ? Directory.GetFiles(MailFolder, "*.eml").Select(File.ReadAllText).LastOrDefault(m => m.Contains(address) && m.Contains(part))
        : null;

    /// <summary>A caller: the user code, branch 1, a culture, mails on.</summary>
    public HttpClient Caller(int actionBy = 1, string culture = "en")
    {
        var client = CreateClient();
        // Every request from this client carries these four headers, which is what lets the
        // concurrency test tell callers apart by actionBy.
        client.DefaultRequestHeaders.Add("actionBy", actionBy.ToString());
        client.DefaultRequestHeaders.Add("BranchId", "1");
        client.DefaultRequestHeaders.Add("Culture", culture);
        client.DefaultRequestHeaders.Add("IsSendMail", "true");
        return client;
    }
}

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
}

public static class HttpExtensions
{
    public static async Task Ok(this Task<HttpResponseMessage> request)
    {
        var response = await request;
        // The failure message includes the numeric status and the response body, so a failing call
        // shows the server's error text.
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {await response.Content.ReadAsStringAsync()}");
    }

    /// <summary>The call answers 400 with the message.</summary>
    public static async Task Rejected(this Task<HttpResponseMessage> request, string message)
    {
        var response = await request;
        // Checks only the status code and that the body contains the message as a substring.
        Assert.Equal(System.Net.HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains(message, await response.Content.ReadAsStringAsync());
    }

    public static async Task<T> Read<T>(this HttpResponseMessage response)
    {
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {await response.Content.ReadAsStringAsync()}");
        return await response.Content.ReadFromJsonAsync<T>();
    }
}
