/*
 * Starts a private copy of the built website for end-to-end tests and provides an HTTP client that
 * behaves like a browser. Site copies the built site into a temp folder, adds a time-offset
 * setting, launches start.sh on two free ports and polls the home page until it answers. It
 * exposes Root for building URLs and Scalar for direct queries on the copy's database. Through the
 * site collection, one Site serves all test classes in it, so it starts once and is disposed after
 * the last test. Client keeps cookies, does not follow redirects so tests can inspect Location,
 * and rebuilds WebForms postbacks by scraping hidden fields and control names from the page it was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

/// <summary>
/// A copy of the built site with a fresh database, served by start.sh on free ports for the tests.
/// </summary>
public sealed class Site : IDisposable
{
    public readonly string Root;
    private readonly string folder = Path.Combine(Path.GetTempPath(), "sq-site-" + Guid.NewGuid().ToString("N"));
    private readonly Process process;

    public Site()
    {
        string repository = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));
        string built = Path.Combine(repository, "site");
        foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
        {
            // built.Length + 1 skips the separator after the root, which gives a path relative to
            // it.
            string relative = file.Substring(built.Length + 1);
            // Server logs and the built database are not copied, so the copy carries neither.
            if (relative.StartsWith(".nginx") || relative.EndsWith("site.db")) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, relative)));
            File.Copy(file, Path.Combine(folder, relative));
        }
        // Times are shown two hours past UTC here, so that a date saved without conversion shows.
        string config = Path.Combine(folder, "web.config");
        // The setting is inserted as the first child of appSettings, which requires the tag to
        // appear in the file exactly as <appSettings>.
        File.WriteAllText(config, File.ReadAllText(config).Replace("<appSettings>", "<appSettings><add key=\"DefaultTimeOffsetHours\" value=\"2\" />"));
        int port = FreePort();
        Root = "http://127.0.0.1:" + port;
        var start = new ProcessStartInfo("bash", Path.Combine(repository, "start.sh"))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        start.EnvironmentVariables["PORT"] = port.ToString();
        // The web server and the FastCGI backend each get their own port, and start.sh reads both,
        // together with the site folder, from its environment.
        start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
        start.EnvironmentVariables["SITE"] = folder;
        process = Process.Start(start);
        // Only stderr is echoed. Stdout is read and dropped, which keeps its pipe drained so the
        // process never blocks on a full buffer.
        process.ErrorDataReceived += (sender, line) => { if (line.Data != null) Console.Error.WriteLine(line.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();

        var client = new Client(this);
        // The loop polls once a second for about two minutes. Get blocks on .Result, so a refused
        // connection arrives as an AggregateException that wraps HttpRequestException, and it
        // counts as not ready yet.
        for (int tries = 0; ; tries++)
        {
            try
            {
                if (client.Get("/Default.aspx").Status == HttpStatusCode.OK) break;
            }
            catch (AggregateException e) when (e.InnerException is HttpRequestException) { }
            // If the loop times out or the process exits early, the server log is attached to the
            // exception. Dispose is called here because a constructor that throws leaves no
            // fixture for xUnit to dispose.
            if (tries > 120 || process.HasExited)
            {
                string log = Path.Combine(folder, ".nginx/logs/mono.log");
                log = File.Exists(log) ? File.ReadAllText(log) : "";
                Dispose();
                throw new TimeoutException("the site did not start: " + log);
            }
            Thread.Sleep(1000);
        }
    }

    private static int FreePort()
    {
        // Port 0 makes the OS choose a free loopback port. The listener is stopped at once so the
        // site can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public object Scalar(string sql)
    {
        using (var connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "App_Data/site.db")))
        {
            connection.Open();
            using (var command = new SqliteCommand(sql, connection)) return command.ExecuteScalar();
        }
    }

    public void Dispose()
    {
        // SIGTERM is sent through the kill command rather than by killing the process outright.
        // Waiting for kill ensures the signal has gone out before the wait of up to 30 seconds for
        // the exit.
        if (!process.HasExited) Process.Start("kill", "-TERM " + process.Id).WaitForExit();
        process.WaitForExit(30000);
        Directory.Delete(folder, true);
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>
/// Path records which page was requested, so Post can send a form back to the same address.
/// </summary>
public class Page
{
    public HttpStatusCode Status;
    public string Location;
    public string Html;
    public string Path;
}

/// <summary>A browser of the site: keeps its cookies, posts forms back with their hidden fields.</summary>
public class Client
{
    private readonly Site site;
    private readonly HttpClient http;

    public Client(Site site)
    {
        this.site = site;
        // Redirects are not followed, so tests can assert 302 and 301 responses and their
        // Location. The cookie container carries the sign-in and any session across requests.
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
        {
            Timeout = TimeSpan.FromMinutes(3)
        };
    }

    public Page Get(string path)
    {
        return Read(http.GetAsync(site.Root + path).Result, path);
    }

    /// <summary>
    /// Posts the page's form back with its hidden fields and the given controls' values, each
    /// named by its ID; an image button's ID ends with ".x". A given hidden field replaces the page's.
    /// </summary>
    public Page Post(Page page, params string[] idValues)
    {
        var fields = new List<KeyValuePair<string, string>>();
        // The pattern requires the attribute order name, id, value that ASP.NET uses for hidden
        // fields. Hidden inputs written any other way are not posted back.
        foreach (Match hidden in Regex.Matches(page.Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
        {
            // A hidden field that the caller also names is skipped here, so it is posted once,
            // with the caller's value.
            if (idValues.Contains(hidden.Groups[1].Value)) continue;
            fields.Add(Field(hidden.Groups[1].Value, WebUtility.HtmlDecode(hidden.Groups[2].Value)));
        }
        // idValues alternates an ID and its value, so i steps by two and the array must hold whole
        // pairs.
        for (int i = 0; i < idValues.Length; i += 2)
        {
            string id = idValues[i];
            // An image button posts click coordinates rather than a value, so name.x and name.y
            // are both sent and the paired value is ignored.
            if (id.EndsWith(".x"))
            {
                string name = Resolve(page.Html, id.Substring(0, id.Length - 2));
                fields.Add(Field(name + ".x", "1"));
                fields.Add(Field(name + ".y", "1"));
                continue;
            }
            fields.Add(Field(Resolve(page.Html, id), idValues[i + 1]));
        }
        return Read(http.PostAsync(site.Root + page.Path, new FormUrlEncodedContent(fields)).Result, page.Path);
    }

    private static string Resolve(string html, string id)
    {
        // Names beginning with ctl00$ or a double underscore are already full form names and are
        // posted unchanged. All other IDs are looked up in the page.
        return id.StartsWith("ctl00$") || id.StartsWith("__") ? id : Name(html, id);
    }

    public static string Name(string html, string id)
    {
        // This matches a name attribute that ends in $ plus the ID, the form WebForms gives nested
        // controls; for example, btnDelete resolves to ctl00$mainContent$btnDelete. The first
        // match wins.
        Match match = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
        Assert.True(match.Success, "no control " + id);
        return match.Groups[1].Value;
    }

    /// <summary>The full name of a control in the grid row that shows the text.</summary>
    public static string RowControl(string html, string text, string id)
    {
        // The lazy match makes each row stop at its own closing tag. The first row containing the
        // text is used, and First throws if no row contains it.
        string row = Regex.Matches(html, "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>()
            .First(m => m.Value.Contains(text)).Value;
        return Name(row, id);
    }

    public static int[] CaptchaQuestion(string html)
    {
        Match match = Regex.Match(html, @"What is (\d+) \+ (\d+)\?");
        // The captcha is answered by reading its two operands from the question. With no match,
        // int.Parse throws on the empty groups.
        return new[] { int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value) };
    }

    public void SignIn()
    {
        Page login = Get("/Login.aspx");
        // A successful sign-in redirects, so 302 Found is the success signal for the editor
        // account.
        Assert.Equal(HttpStatusCode.Found, Post(login, "txtLoginName", "editor", "txtPassword", "editor", "btnLogin", "Sign in").Status);
    }

    private static KeyValuePair<string, string> Field(string name, string value)
    {
        return new KeyValuePair<string, string>(name, value);
    }

    private Page Read(HttpResponseMessage response, string path)
    {
        string html = response.Content.ReadAsStringAsync().Result;
        // Any 500 response fails the test at once, with the error page as the message.
        Assert.True(response.StatusCode != HttpStatusCode.InternalServerError, html);
        return new Page
        {
            Status = response.StatusCode,
            Location = response.Headers.Location == null ? null : response.Headers.Location.ToString(),
            Html = html,
            Path = path
        };
    }
}
