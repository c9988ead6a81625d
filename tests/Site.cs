using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Mono.Data.Sqlite;

namespace Tests
{
    /// <summary>
    /// A copy of the web root in a temporary folder, with its database and data files made from
    /// the scripts that ship with it, and an HttpContext with a session for one request.
    /// </summary>
    public static partial class Site
    {
        public static readonly string Root = HostingEnvironment.IsHosted ? HttpRuntime.AppDomainAppPath : Make();
        static readonly Host host = HostingEnvironment.IsHosted ? null : (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Root);

        /// <summary>Runs a test's body inside the ASP.NET application of the copied web root.</summary>
        public static void Run(Action body)
        {
            if (host == null) body(); else host.Run(body);
        }

        /// <summary>Runs a body in an application of its own on the same web root, which a save of web.config restarts.</summary>
        public static Host Apart(Action body)
        {
            var apart = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Root);
            apart.Run(body);
            return apart;
        }

        /// <summary>True once the application has been unloaded, within 5 seconds.</summary>
        public static bool Restarted(Host apart)
        {
            for (int i = 0; i < 50; i++, System.Threading.Thread.Sleep(100))
            {
                try { apart.Run(() => { }); }
                catch (AppDomainUnloadedException) { return true; }
            }
            return false;
        }

        public class Host : MarshalByRefObject
        {
            public void Run(Action body)
            {
                // Exceptions cross back to the test as text: not every one can be deserialized there.
                try { body(); }
                catch (Exception e) { throw new Exception(e.ToString()); }
            }
        }

        static string Make()
        {
            string src = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../WebUI/src/WebUI"));
            string root = Path.Combine(Path.GetTempPath(), "xncms-test-" + Guid.NewGuid().ToString("N")) + "/";
            Copy(src, root);
            Directory.CreateDirectory(root + "bin");
            foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(f, root + "bin/" + Path.GetFileName(f));
            Script(root + "App_Data/xncms.db", root + "App_Data/schema.sql");
            Script(root + "xn/db/Keywords.mdb", root + "xn/db/Keywords.sql");
            Script(root + "xn/IP/IPAddress.mdb", root + "xn/IP/IPAddress.sql");
            return root;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                if (!f.EndsWith(".db") && !f.EndsWith(".mdb")) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                if (Path.GetFileName(d) != "bin") Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        static void Script(string db, string script)
        {
            using (var conn = new SqliteConnection("Data Source=" + db))
            {
                conn.Open();
                using (var cmd = new SqliteCommand(File.ReadAllText(script), conn)) cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs SQL on the site's database and returns the first column of the first row.</summary>
        public static string Sql(string sql)
        {
            using (var conn = new SqliteConnection("Data Source=" + Root + "App_Data/xncms.db"))
            {
                conn.Open();
                using (var cmd = new SqliteCommand(sql, conn))
                    return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>Makes HttpContext.Current a request for a page of the site (e.g. "xn/login.aspx").</summary>
        public static HttpContext Request(string page, string query = "")
        {
            var context = new HttpContext(new Worker(Root, page, query));
            HttpContext.Current = context;
            var session = new HttpSessionStateContainer("test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            return context;
        }

        class Worker : SimpleWorkerRequest
        {
            readonly string root, page;

            public Worker(string root, string page, string query) : base("/", root, page, query, new StringWriter())
            {
                this.root = root;
                this.page = "/" + page;
            }

            public override string GetFilePath() { return page; }
            public override string GetUriPath() { return page; }
            public override string GetPathInfo() { return ""; }
            public override string MapPath(string path) { return Path.Combine(root, path.TrimStart('/')); }
        }
    }
}
