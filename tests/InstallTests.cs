/*
 * Drives the install wizard pages setup1 and setup2 through their handlers and checks where they
 * redirect, with the step file under the web root as the state the pages share. Redirect writes or
 * deletes that file before each click, so every case starts from a known step. The test that saves
 * the connection string runs in an application of its own through Site.Apart, and it restores
 * web.config and deletes the step file in a finally block.
 */
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;
using WebUI.install;
using Xunit;

namespace Tests
{
    public class InstallTests
    {
        /// <summary>
        /// Path of the step file; its content, or its absence, is what the pages read as the
        /// install step reached, and each test deletes it when done.
        /// </summary>
        static readonly string Step = Site.Root + "install/setp.ini";

        static string Redirect(string page, string handler, string step)
        {
            // A null step removes the file, which is the case of an install not yet begun.
            if (step == null) File.Delete(Step); else File.WriteAllText(Step, step);
            Site.Click(page == "setup1" ? (System.Web.UI.Page)Site.NewPage<setup1>("install/setup1.aspx") : Site.NewPage<setup2>("install/setup2.aspx"), handler);
            // Null when the handler did not redirect.
            return HttpContext.Current.Response.RedirectLocation;
        }

        [Fact]
        public void NextWritesTheConnectionStringAndStepTwo()
        {
            // In an application of its own: the save restarts it a moment later.
            Site.Apart(() =>
            {
                // Snapshot of web.config, written back in the finally block so later tests see the
                // shipped settings.
                string config = File.ReadAllText(Site.Root + "web.config");
                try
                {
                    // Step "1" lets setup2 stay open instead of sending the request back to
                    // setup1.
                    File.WriteAllText(Step, "1");
                    var page = Site.NewPage<setup2>("install/setup2.aspx");
                    Site.Field<TextBox>(page, "txt_DbServer").Text = " 10.0.0.9 ";
                    Site.Field<TextBox>(page, "txt_DbUser").Text = "cms";
                    Site.Field<TextBox>(page, "txt_DbKey").Text = "key";
                    Site.Field<TextBox>(page, "txt_DbName").Text = "shop";
                    Site.Click(page, "but_Next_Click");
                    var doc = new XmlDocument();
                    doc.Load(Site.Root + "web.config");
                    Assert.Equal("server = 10.0.0.9; uid = cms; pwd = key; database = shop;", doc.SelectSingleNode("//appSettings/add[@key='xn_ConnectionString']/@value").Value);
                    // The save leaves appSettings with exactly three entries.
                    Assert.Equal(3, doc.SelectNodes("//appSettings/add").Count);
                    Assert.Equal("2", File.ReadAllText(Step));
                    Assert.EndsWith("setup3.aspx", HttpContext.Current.Response.RedirectLocation);
                }
                finally
                {
                    File.WriteAllText(Site.Root + "web.config", config);
                    File.Delete(Step);
                }
            });
        }

        [Fact]
        public void StepFileSendsBackOrHomeAndNextNeedsTheBox()
        {
            Site.Run(() =>
            {
                // No step file sends setup2 back to setup1; step "1" keeps it; step "4" sends both
                // pages home; Next without the box checked neither redirects nor creates the step
                // file.
                Assert.EndsWith("/install/setup1.aspx", Redirect("setup2", "Page_Load", null));
                Assert.Null(Redirect("setup2", "Page_Load", "1"));
                Assert.Equal("/", Redirect("setup2", "Page_Load", "4"));
                Assert.Equal("/", Redirect("setup1", "Page_Load", "4"));
                Assert.Null(Redirect("setup1", "but_Next_Click", null));
                Assert.False(File.Exists(Step));

                var page = Site.NewPage<setup1>("install/setup1.aspx");
                Site.Field<CheckBox>(page, "chk_OK").Checked = true;
                Site.Click(page, "but_Next_Click");
                Assert.Equal("1", File.ReadAllText(Step));
                Assert.EndsWith("/install/setup2.aspx", HttpContext.Current.Response.RedirectLocation);
                File.Delete(Step);
            });
        }
    }
}
