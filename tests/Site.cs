/*
 * Starts the site once for the whole test collection, waits until it answers, and stops it at the
 * end. Browser is the cookie-keeping HTTP visitor the tests use against it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// The site, started with the README's command (site.sh) once for all tests and stopped by its process id.
public class Site : IDisposable
{
    /// <summary>
    /// Found by walking up from the test binaries to the first directory that holds site.sh.
    /// </summary>
    public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
    private readonly Process process;

    public Site()
    {
        process = Process.Start(new ProcessStartInfo("bash", "site.sh") { WorkingDirectory = Root, UseShellExecute = false });
        // Polls the login page once a second; after 120 failed tries the started process is
        // stopped and the fixture fails.
        for (int i = 0; !Answers(); i++)
        {
            if (i == 120)
            {
                Dispose();
                throw new Exception("the site did not start");
            }
            System.Threading.Thread.Sleep(1000);
        }
    }

    private static bool Answers()
    {
        try { new Browser().Open("Login.aspx"); return true; }
        catch (Exception) { return false; }
    }

    public void Dispose()
    {
        // The shell is stopped by its process id through kill, and then waited on.
        Process.Start("kill", process.Id.ToString()).WaitForExit();
        process.WaitForExit();
    }

    private static string FindRoot(string dir)
    {
        // TrimEnd drops a trailing slash; without it, GetDirectoryName would return the same
        // directory.
        return File.Exists(Path.Combine(dir, "site.sh")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
    }
}

/// <summary>
/// Classes marked with this collection share one Site instance, and xUnit does not run them in
/// parallel with each other.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// A visitor with cookies: opens pages and posts their form back as a browser would.
public class Browser
{
    /// <summary>
    /// The cookie container keeps the session and sign-in cookies between one visitor's requests.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri("http://127.0.0.1:8181/") };
    public string Html;
    /// <summary>
    /// The URL that actually answered, after any redirect; the form's relative action is resolved
    /// against it.
    /// </summary>
    private Uri address;

    public string Open(string path)
    {
        return Read(client.GetAsync(path).Result);
    }

    // Posts the form's hidden fields, then the given name, value pairs.
    public string Submit(params string[] nameValues)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        // Collects hidden fields such as the ASP.NET view state; the pattern only finds inputs
        // whose first attribute is type="hidden".
        foreach (Match input in Regex.Matches(Html, "<input type=\"hidden\"[^>]*>"))
            fields[Attribute(input.Value, "name")] = Attribute(input.Value, "value");
        // The given pairs are added afterwards, so they override any hidden field of the same
        // name.
        for (int i = 0; i < nameValues.Length; i += 2)
            fields[nameValues[i]] = nameValues[i + 1];
        // The action is HTML-decoded because the page encodes & inside it.
        Uri action = new Uri(address, WebUtility.HtmlDecode(Attribute(Regex.Match(Html, "<form[^>]*>").Value, "action")));
        return Read(client.PostAsync(action, new FormUrlEncodedContent(fields)).Result);
    }

    private string Read(HttpResponseMessage response)
    {
        // Any status other than 200 fails the test.
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        address = response.RequestMessage.RequestUri;
        return Html = response.Content.ReadAsStringAsync().Result;
    }

    private static string Attribute(string tag, string name)
    {
        // A missing attribute yields an empty string.
        return WebUtility.HtmlDecode(Regex.Match(tag, " " + name + "=\"([^\"]*)\"").Groups[1].Value);
    }
}
