/*
 * Runs the web site as a real server for the HTTP tests. The constructor copies the web project
 * into a temporary folder, leaving out build output, uploaded content, database files and logs. It
 * then launches the start script with one free port for HTTP and another for FastCGI, polls the
 * login page for up to two minutes, and signs in the shared Owner client. Dispose sends SIGTERM to
 * the script, waits, and deletes the copy. The helpers block on .Result, and Post and Upload parse
 * each answer as JSON.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Gallery.Tests
{
    /// <summary>
    /// Starts the site with the project's start script on free ports, over a scratch copy of the web
    /// root with a fresh database, and stops it by process id.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// The bash process running the start script. Dispose uses its id to send the terminate
        /// signal and to wait for it.
        /// </summary>
        private readonly Process _start;

        public SiteFixture()
        {
            // Walks up from the test output folder until it finds the folder holding Gallery.sln,
            // and treats that folder as the repository root.
            var repo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(repo.FullName, "Gallery.sln")))
                repo = repo.Parent;

            // The "N" GUID format is 32 hex digits with no hyphens, so each fixture instance gets
            // its own web root.
            WebRoot = Path.Combine(Path.GetTempPath(), "gallery-site-" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(repo.FullName, "004_GalleryWebUI");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // The +1 skips the separator after the source folder, so the relative path can be
                // combined under WebRoot.
                var relative = file.Substring(source.Length + 1);
                // Paths beginning with "obj" or "static", ending in ".db", or containing "Logs"
                // are not copied, so the site starts with no uploads, old database or old logs.
                if (relative.StartsWith("obj") || relative.StartsWith("static") || relative.EndsWith(".db") || relative.Contains("Logs"))
                    continue;
                // File.Copy does not create missing folders, so each target folder is created
                // first.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(WebRoot, relative)));
                File.Copy(file, Path.Combine(WebRoot, relative));
            }

            // FreePort releases the port before the site binds it. The port is only known to be
            // free at the moment of the check.
            var port = FreePort();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            // The HTTP port is passed as the script's argument. Setting EnvironmentVariables
            // requires UseShellExecute to be false.
            var startInfo = new ProcessStartInfo("bash", Path.Combine(repo.FullName, "start.sh") + " " + port) { UseShellExecute = false };
            startInfo.EnvironmentVariables["GALLERY_WEBROOT"] = WebRoot;
            // A second FreePort call gives the FastCGI port, separate from the HTTP port.
            startInfo.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            _start = Process.Start(startInfo);

            Owner = NewClient();
            var deadline = DateTime.Now.AddMinutes(2);
            while (true)
            {
                try
                {
                    // Before the server listens, the request fails, and the failure surfaces
                    // through .Result as an AggregateException. The catch swallows it so polling
                    // continues.
                    if (Owner.GetAsync("Login.aspx").Result.StatusCode == HttpStatusCode.OK)
                        break;
                }
                catch (AggregateException)
                {
                }
                // Gives up once the two-minute deadline passes, or at once if the start script has
                // already exited.
                if (DateTime.Now > deadline || _start.HasExited)
                    throw new InvalidOperationException("The site did not start");
                Thread.Sleep(500);
            }
            // The answer is not checked. The cookie kept in Owner's handler is what makes every
            // later Owner request signed in.
            Post(Owner, "LoginAction.aspx", "AccountName", "admin", "Password", "admin");
        }

        public string WebRoot { get; private set; }

        public string BaseUrl { get; private set; }

        /// <summary>
        /// A client logged in as the first admin account.
        /// </summary>
        public HttpClient Owner { get; private set; }

        public HttpClient NewClient()
        {
            // Auto-redirect is off, so tests can see 302 responses and their Location header. Each
            // client has its own cookie container, so each client is a separate session.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            // BaseUrl ends with "/", so relative paths such as "Login.aspx" are appended to it.
            return new HttpClient(handler) { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(2) };
        }

        public static string Get(HttpClient client, string path)
        {
            // Returns the body whatever the status code, so 404 and 500 pages can be searched as
            // text.
            return client.GetAsync(path).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts a form (name, value, name, value...) and reads the JSON answer.
        /// </summary>
        public static JObject Post(HttpClient client, string path, params string[] form)
        {
            // Pairs the alternating form arguments into name and value fields, which are sent
            // URL-encoded.
            var fields = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < form.Length; i += 2)
                fields.Add(new KeyValuePair<string, string>(form[i], form[i + 1]));
            // The answer must be JSON: JObject.Parse throws on an HTML page.
            return JObject.Parse(client.PostAsync(path, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result);
        }

        public static JObject Upload(HttpClient client, string path, string fileField, string fileName, byte[] data, params string[] form)
        {
            var content = new MultipartFormDataContent();
            // Text fields are added first, then the file part under the given field name and file
            // name.
            for (int i = 0; i < form.Length; i += 2)
                content.Add(new StringContent(form[i + 1]), form[i]);
            content.Add(new ByteArrayContent(data), fileField, fileName);
            return JObject.Parse(client.PostAsync(path, content).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Saves a post through the editor's action and gives back its id.
        /// </summary>
        public int SavePost(params string[] form)
        {
            // The new or edited post's id is read from Data.PostId in the action's JSON answer.
            var result = Post(Owner, "Post/SavePostAction.aspx", form);
            return (int)result["Data"]["PostId"];
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose an unused loopback port, which is read back and
            // released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Waits for the kill command itself, then up to 30 seconds for the script to exit, and
            // then removes the scratch web root.
            Process.Start("kill", "-TERM " + _start.Id).WaitForExit();
            _start.WaitForExit(30000);
            Directory.Delete(WebRoot, true);
        }
    }
}
