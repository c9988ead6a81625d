/*
 * Tests the collection feature end to end against a local web server. Serve starts an HttpListener
 * on a free loopback port that answers gb2312 list and article pages from a function, and a red
 * PNG for any .png path. Job stores a CollectItem whose markers cut links, title, author and
 * content out of those pages, and Begin compiles and runs collect_begin.aspx for that item and
 * returns its output text. The tests check messages in that output and rows in xn_Article and
 * xn_Collect. They cover repeat runs, list paging, missing pages, item reload, style stripping,
 * watermarking, the collect_edit preview and the TextSet marker helpers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;
using CMS.Business.xn.collect;
using rallarix.fun;
using Xunit;

namespace Tests
{
    public class CollectTests
    {
        /// <summary>Serves gb2312 pages on 127.0.0.1: lN.html lists aN.html; only a1.html and a2.html are found, the rest answer a 404 page.</summary>
        static string Serve()
        {
            // name[1] is the digit after the first letter: l3.html lists a3.html, which answers
            // 404 because only a1 and a2 have content.
            return Serve(name => name.StartsWith("l") ? "<ul><li><a href=\"a" + name[1] + ".html\">x</a></li></ul>"
                : name == "a1.html" || name == "a2.html" ? "<h1>采集新闻" + name[1] + "</h1><i>作者甲</i><div>正文" + name[1] + "</div>" : null);
        }

        /// <summary>Serves on 127.0.0.1 the gb2312 page that html gives for a path (null: a 404 page), and a red PNG for any *.png.</summary>
        static string Serve(Func<string, string> html)
        {
            // Port 0 lets the OS choose a free port; the TcpListener is stopped at once so
            // HttpListener can take that port.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
            tcp.Stop();
            var http = new HttpListener();
            http.Prefixes.Add(root);
            http.Start();
            // The thread is marked background so its endless loop does not keep the test process
            // alive.
            new Thread(() =>
            {
                // Requests are answered on this one thread, one at a time.
                while (true)
                {
                    HttpListenerContext c = http.GetContext();
                    string name = c.Request.Url.AbsolutePath.TrimStart('/');
                    string page = html(name);
                    // The status is 404 only when the function gives no page and the path is not a
                    // PNG; the body still carries a small gb2312 page, so the reader gets text
                    // back.
                    c.Response.StatusCode = page == null && !name.EndsWith(".png") ? 404 : 200;
                    byte[] body = name.EndsWith(".png") ? Png() : Encoding.GetEncoding("gb2312").GetBytes(page ?? "<p>找不到网页</p>");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    // Close ends the response, so the client sees the reply finish.
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return root;
        }

        static byte[] Png()
        {
            // A 100×100 solid red image; the tests make these bytes again to compare with saved
            // pictures.
            using (var bmp = new Bitmap(100, 100))
            using (var png = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                bmp.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }

        /// <summary>Stores a job the way collect_edit does and returns its id.</summary>
        static string Job(string listUrl, string pagingUrl)
        {
            // A category with Folder '~/c' and no children; max(id) below picks it up as the job's
            // target.
            Site.Sql("insert into xn_Sort (Caption, ChildCount, Depth, Folder) values ('c', 0, 1, '~/c')");
            var item = new CollectItem("0");
            // The item made as "0" is loaded before its fields are set, as collect_edit does for a
            // new job.
            item.GetCollectItem();
            item.ItemName = "job";
            item.SortID = Site.Sql("select max(id) from xn_Sort");
            item.ListUrl = listUrl;
            // Paging type is "1" only when a paging url is given; list pages then run from ID 1 to
            // 2, as set below.
            item.ListPaingType = pagingUrl == "" ? "0" : "1";
            item.ListPaingUrl = pagingUrl;
            item.ListPaingIDLeft = "1";
            item.ListPaingIDRight = "2";
            item.ListLeft = "<ul>"; item.ListRight = "</ul>";
            // Links are cut between href=" and the next quote; title, content and author use the
            // tags Serve's article pages are built with.
            item.PageUrlLeft = "href=\""; item.PageUrlRight = "\"";
            item.TitleLeft = "<h1>"; item.TitleRight = "</h1>";
            item.ContentLeft = "<div>"; item.ContentRight = "</div>";
            item.AuthorLeft = "<i>"; item.AuthorRight = "</i>";
            // Saving a new item assigns its id, which is returned.
            item.SaveCollectItem();
            return item.id;
        }

        /// <summary>Runs xn/collect/collect_begin.aspx (markup and code) with the query and returns what it wrote.</summary>
        static string Begin(string query)
        {
            var output = new StringWriter();
            // SimpleWorkerRequest writes the response into the StringWriter; HttpContext.Current
            // is set because the page and the code it calls reach the context that way.
            var context = new HttpContext(new SimpleWorkerRequest("xn/collect/collect_begin.aspx", query, output));
            HttpContext.Current = context;
            // BuildManager compiles the .aspx markup with its code-behind, so the output holds the
            // markup as well as what the code writes.
            var page = (Page)BuildManager.CreateInstanceFromVirtualPath("~/xn/collect/collect_begin.aspx", typeof(Page));
            // The page's own exception does not cross back to the test's AppDomain, its text does.
            try { page.ProcessRequest(context); } catch (Exception e) { throw new Exception(e.GetBaseException().ToString()); }
            // Flush moves buffered output into the writer before it is read.
            context.Response.Flush();
            return output.ToString();
        }

        [Fact]
        public void RunSavesTheListedArticleOnceAndSkipsItNextTime()
        {
            Site.Run(() =>
            {
                string root = Serve();
                string id = Job(root + "l1.html", "");
                string sort = Site.Sql("select SortID from xn_Collect where id=" + id);
                // First run: l1.html lists a1.html, which is fetched and stored.
                Assert.Contains("成功采集", Begin("ItemID=" + id));
                Assert.Equal("1", Site.Sql("select count(*) from xn_Article where SortID=" + sort));
                // Title, content and author come from the h1, div and i markers; CollectUrl is
                // a1.html made absolute against the server root, and IsCollect is 1.
                Assert.Equal("采集新闻1|正文1|作者甲|" + root + "a1.html|1",
                    Site.Sql("select Title||'|'||Content||'|'||Author||'|'||CollectUrl||'|'||IsCollect from xn_Article where SortID=" + sort));
                // The second run finds a1's address already stored and adds nothing.
                Assert.Contains("已经采集过此网址", Begin("ItemID=" + id));
                Assert.Equal("1", Site.Sql("select count(*) from xn_Article where SortID=" + sort));
            });
        }

        [Fact]
        public void PagedRunReloadsWithTheNextPageAndStopsPastTheLast()
        {
            Site.Run(() =>
            {
                string root = Serve();
                // With {$ID} in the paging url, page N reads lN.html.
                string id = Job(root + "l1.html", root + "l{$ID}.html");
                // Page 1 answers with a reload link to page 2 of the same item.
                Assert.Contains("collect_begin.aspx?ItemID=" + id + "&page=2\"", Begin("ItemID=" + id));
                Assert.Contains("采集新闻2", Begin("ItemID=" + id + "&page=2"));
                // Page 3 lies past the last paging ID, 2, so the run ends and LastCollectPage
                // stays at 2.
                Assert.Contains("已经采集完毕", Begin("ItemID=" + id + "&page=3"));
                Assert.Equal("2", Site.Sql("select LastCollectPage from xn_Collect where id=" + id));
            });
        }

        [Fact]
        public void ListOrArticleThatIsNotFoundEndsInAMessage()
        {
            Site.Run(() =>
            {
                string root = Serve();
                // none.html answers 404, so the list part cannot be cut out; l9.html lists
                // a9.html, whose 404 page has no h1 and so no title.
                Assert.Contains("获取列表部分源码出错", Begin("ItemID=" + Job(root + "none.html", "")));
                Assert.Contains("获取不到Title", Begin("ItemID=" + Job(root + "l9.html", "")));
                Assert.Throws<WebException>(() => Remote.GetHtmlCode("http://127.0.0.1:1/", "gb2312"));
            });
        }

        [Fact]
        public void JobSavedAndLoadedAgainKeepsItsSettings()
        {
            Site.Run(() =>
            {
                string id = Job("http://127.0.0.1/list.html", "");
                Site.Sql("update xn_Collect set LastCollectPage='5' where id=" + id);
                var item = new CollectItem(id);
                Assert.True(item.GetCollectItem());
                // Charset gb2312, IsSaveBeyond 1 and IsHaveSameTitle 0 are never set by Job, so
                // they are the defaults from loading the item made as "0".
                Assert.Equal("job|gb2312|http://127.0.0.1/list.html|0|<ul>|href=\"|<h1>|</div>|<i>|1|0",
                    string.Join("|", item.ItemName, item.Charset, item.ListUrl, item.ListPaingType, item.ListLeft, item.PageUrlLeft,
                        item.TitleLeft, item.ContentRight, item.AuthorLeft, item.IsSaveBeyond, item.IsHaveSameTitle));
                item.ItemName = "job-复件";
                // Saving an existing item keeps its id and, as the next check shows, sets
                // LastCollectPage back to "first".
                item.SaveCollectItem();
                Assert.Equal(id, item.id);
                Assert.Equal("job-复件|first", Site.Sql("select ItemName||'|'||LastCollectPage from xn_Collect where id=" + id));
                // An id with no row makes GetCollectItem return false.
                Assert.False(new CollectItem("999999").GetCollectItem());
                // collect_list's copy loads the source into an item that was made as "0".
                var copy = new CollectItem("0");
                Assert.True(copy.GetCollectItem(id));
                Assert.Equal("job-复件", copy.ItemName);
            });
        }

        [Fact]
        public void RunStripsStylesWhenAskedAndStampsPicturesByTheWatermarkFlag()
        {
            Site.Run(() =>
            {
                string root = Serve(name => name.StartsWith("l") ? "<ul><li><a href=\"a" + name[1] + ".html\">x</a></li></ul>"
                    : "<h1>图文" + name[1] + "</h1><div><p style=\"color:red\">正文</p><img src=\"p.png\" /></div>");
                // _WatermarkType is a private static field; it is set to 1 for these runs and put
                // back in finally because every test in the process shares it.
                var type = typeof(CMS.Config.Img).GetField("_WatermarkType", BindingFlags.Static | BindingFlags.NonPublic);
                object before = type.GetValue(null);
                type.SetValue(null, 1);
                try
                {
                    // Watermark off, thumbnail on: the saved picture is the one served. Then the reverse: it is stamped.
                    string off = Job(root + "l3.html", ""), on = Job(root + "l4.html", "");
                    // The off job removes styles, turns the watermark off and the thumbnail on;
                    // the on job keeps IsHaveStyle at its default, which keeps styles, as the last
                    // check shows.
                    Site.Sql("update xn_Collect set IsHaveStyle=0, IsWatermark=0, IsThumbnail=1 where id=" + off);
                    Site.Sql("update xn_Collect set IsWatermark=1, IsThumbnail=0 where id=" + on);
                    Begin("ItemID=" + off);
                    Begin("ItemID=" + on);
                    // AllPicUrl of each article is the saved picture's path, read under Site.Root.
                    Func<string, string> saved = title => Site.Sql("select AllPicUrl from xn_Article where Title='" + title + "'");
                    // Equal bytes mean the off job saved the served PNG untouched; the on job's
                    // file differs because it was stamped.
                    Assert.Equal(Png(), File.ReadAllBytes(Site.Root + saved("图文3")));
                    Assert.NotEqual(Png(), File.ReadAllBytes(Site.Root + saved("图文4")));
                    // Stripping removes the style attribute from the p tag, while the on job's
                    // content keeps it.
                    Assert.StartsWith("<p>正文</p>", Site.Sql("select Content from xn_Article where Title='图文3'"));
                    Assert.StartsWith("<p style=\"color:red\">", Site.Sql("select Content from xn_Article where Title='图文4'"));
                }
                finally { type.SetValue(null, before); }
            });
        }

        [Fact]
        public void EditPreviewFollowsContentPagesAndStripsStyles()
        {
            Site.Run(() =>
            {
                // c1 links c2 and c3; c3 links one page more. The markers hold line breaks, as typed in the boxes.
                Func<int, string> pager = n => "<p class=\"pg\">\n<a href=\"c2.html\">2</a><a href=\"c3.html\">3</a>" + (n > 2 ? "<a href=\"c4.html\">4</a>" : "") + "</p>";
                // Each c page has one styled paragraph numbered by its page inside the content
                // div, followed by the pager.
                string root = Serve(name => name == "l5.html" ? "<ul><li><a href=\"c1.html\">x</a></li></ul>"
                    : name.StartsWith("c") ? "<h1>分页</h1><div class=\"c\">\n<p style=\"color:red\">正文" + name[1] + "</p></div>" + pager(name[1] - '0') : null);
                string id = Job(root + "l5.html", "");
                // char(13,10) is CRLF in SQLite, while the served pages use \n only; the expected
                // text shows the markers still match.
                Site.Sql("update xn_Collect set IsHaveStyle=0, PagePaingType=1, ContentLeft='<div class=\"c\">'||char(13,10), PagePaingLeft='<p class=\"pg\">'||char(13,10), PagePaingRight='</p>', " +
                    "PagePaingUrlLeft='href=\"', PagePaingUrlRight='\"' where id=" + id);
                var page = Site.NewPage<WebUI.xn.collect.collect_edit>("xn/collect/collect_edit.aspx", "ItemID=" + id);
                // The handlers run in the editor's order, each step using what the previous one
                // found.
                foreach (string step in new[] { "Page_Load", "but_NextListTest_Click", "but_NextArticleTest_Click", "but_NextContentGL_Click", "but_NextGLHTMLTest_Click" })
                    Site.Click(page, step);
                // Each content page appears once and in order, without styles, even though c2, c3
                // and c4 are linked from several pages.
                Assert.Equal("<p>正文1</p><p>正文2</p><p>正文3</p><p>正文4</p>", Site.Field<System.Web.UI.WebControls.TextBox>(page, "txt_ContentGLHTML").Text);
            });
        }

        [Fact]
        public void MarkersPickTheFirstSpanAndMakeLinksAbsolute()
        {
            // Only the first span between the markers is returned; a missing right or left marker,
            // or empty text, gives "".
            Assert.Equal("b", TextSet.GetMidStr("<i>b</i><i>c</i>", "<i>", "</i>"));
            Assert.Equal("", TextSet.GetMidStr("<i>b", "<i>", "</i>"));
            Assert.Equal("", TextSet.GetMidStr("b</i>", "<i>", "</i>"));
            Assert.Equal("", TextSet.GetMidStr("", "<i>", "</i>"));
            string list = "<a href=\"a.html\"><a href=\"/b.html\"><a href=\"../c.html?x=1&amp;y=2\"><a href=\"http://h/d.html\"><a href=\"a.html\">";
            Assert.Equal(new[] { "http://s/p/q/a.html", "http://s/b.html", "http://s/p/c.html?x=1&y=2", "http://h/d.html" },
                TextSet.GetAllMidUrlStr(list, "href=\"", "\"", "http://s/p/q/list.html").ToArray());
        }
    }
}
