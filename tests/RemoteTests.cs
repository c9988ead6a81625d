/*
 * Runs a local HTTP server on a free loopback port and uses it to test Remote.GetHtmlCodeWithLogin
 * and Remote.SaveRemoteFile. TestServer passes each request to a handler on a background thread
 * and closes the response after it, and Dispose stops the listener. LoginSite acts as a site that
 * shows its page only after a login, which needs the session cookie from the login page and the
 * right password in the post.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using rallarix.fun;
using Xunit;

namespace Tests
{
    /// <summary>A local HTTP server on 127.0.0.1 answering every request with the given handler.</summary>
    class TestServer : IDisposable
    {
        /// <summary>
        /// Serves the single prefix held in Url.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public TestServer(Action<HttpListenerContext> handle)
        {
            // Port 0 makes the system pick a free port; the probe is stopped at once so the
            // listener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                // Serves one request at a time; when Dispose closes the listener, GetContext
                // throws, the catch swallows it and the thread ends.
                try { while (true) { var c = listener.GetContext(); handle(c); c.Response.Close(); } } catch { }
            }) { IsBackground = true }.Start();
        }

        public static void Send(HttpListenerContext c, string text, string charset = "utf-8")
        {
            // The charset decides the bytes: the novel pages are sent as gb2312.
            byte[] body = Encoding.GetEncoding(charset).GetBytes(text);
            c.Response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose() { listener.Close(); }
    }

    public class RemoteTests
    {
        // A site whose page shows the contact only after a login: the login page sets a session
        // cookie, the post (with that cookie and the right password) sets the login cookie and redirects.
        static void LoginSite(HttpListenerContext c)
        {
            // A request without cookies has no Cookie header, hence the empty string.
            string cookies = c.Request.Headers["Cookie"] ?? "";
            switch (c.Request.Url.AbsolutePath)
            {
                case "/page": TestServer.Send(c, cookies.Contains("user=ok") ? "<dt>联系人：张</dt>" : "请登陆"); break;
                case "/login": c.Response.AppendHeader("Set-Cookie", "sid=s1; path=/"); TestServer.Send(c, "<form>"); break;
                case "/post":
                    string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    // The post succeeds only with the cookie from /login and exactly this body.
                    if (cookies.Contains("sid=s1") && body == "u=a&p=right")
                    {
                        c.Response.AppendHeader("Set-Cookie", "user=ok; path=/");
                        // The redirect goes to /home, which the default case answers.
                        c.Response.Redirect("/home");
                    }
                    else TestServer.Send(c, "密码错误");
                    break;
                default: TestServer.Send(c, "home"); break;
            }
        }

        [Fact]
        public void GetHtmlCodeWithLoginLogsInOrGivesEmpty()
        {
            using (var site = new TestServer(LoginSite))
            {
                // With the right password the marker is found and the page comes back; with the
                // wrong one the result is an empty string.
                Assert.Equal("<dt>联系人：张</dt>", Remote.GetHtmlCodeWithLogin(site.Url + "page", "<dt>联系人：", site.Url + "login", site.Url + "post", "u=a&p=right", "utf-8"));
                Assert.Equal("", Remote.GetHtmlCodeWithLogin(site.Url + "page", "<dt>联系人：", site.Url + "login", site.Url + "post", "u=a&p=wrong", "utf-8"));
            }
        }

        [Fact]
        public void SaveRemoteFileWritesTheBytesServedOrNoFile()
        {
            // Includes 0x00 and 0xff, so any change to the bytes on the way to the file shows.
            byte[] gif = { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 0x00, 0xff };
            string path = Path.GetTempFileName();
            // Only the unused name is kept, so the test can check that a failed save creates no
            // file.
            File.Delete(path);
            using (var site = new TestServer(c => { if (c.Request.Url.AbsolutePath == "/a.gif") c.Response.OutputStream.Write(gif, 0, gif.Length); else c.Response.StatusCode = 404; }))
            {
                // The 404 for missing.gif gives false and leaves no file behind.
                Assert.False(Remote.SaveRemoteFile(site.Url + "missing.gif", path));
                Assert.False(File.Exists(path));
                Assert.True(Remote.SaveRemoteFile(site.Url + "a.gif", path));
                Assert.Equal(gif, File.ReadAllBytes(path));
            }
            File.Delete(path);
        }
    }
}
