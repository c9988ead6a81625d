using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
            tcp.Stop();
            var http = new HttpListener();
            http.Prefixes.Add(root);
            http.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c = http.GetContext();
                    string name = c.Request.Url.AbsolutePath.TrimStart('/');
                    string html = name.StartsWith("l") ? "<ul><li><a href=\"a" + name[1] + ".html\">x</a></li></ul>"
                        : name == "a1.html" || name == "a2.html" ? "<h1>采集新闻" + name[1] + "</h1><i>作者甲</i><div>正文" + name[1] + "</div>" : null;
                    c.Response.StatusCode = html == null ? 404 : 200;
                    byte[] body = Encoding.GetEncoding("gb2312").GetBytes(html ?? "<p>找不到网页</p>");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return root;
        }

        /// <summary>Stores a job the way collect_edit does and returns its id.</summary>
        static string Job(string listUrl, string pagingUrl)
        {
            Site.Sql("insert into xn_Sort (Caption, ChildCount, Depth, Folder) values ('c', 0, 1, '~/c')");
            var item = new CollectItem("0");
            item.GetCollectItem();
            item.ItemName = "job";
            item.SortID = Site.Sql("select max(id) from xn_Sort");
            item.ListUrl = listUrl;
            item.ListPaingType = pagingUrl == "" ? "0" : "1";
            item.ListPaingUrl = pagingUrl;
            item.ListPaingIDLeft = "1";
            item.ListPaingIDRight = "2";
            item.ListLeft = "<ul>"; item.ListRight = "</ul>";
            item.PageUrlLeft = "href=\""; item.PageUrlRight = "\"";
            item.TitleLeft = "<h1>"; item.TitleRight = "</h1>";
            item.ContentLeft = "<div>"; item.ContentRight = "</div>";
            item.AuthorLeft = "<i>"; item.AuthorRight = "</i>";
            item.SaveCollectItem();
            return item.id;
        }

        /// <summary>Runs xn/collect/collect_begin.aspx (markup and code) with the query and returns what it wrote.</summary>
        static string Begin(string query)
        {
            var output = new StringWriter();
            var context = new HttpContext(new SimpleWorkerRequest("xn/collect/collect_begin.aspx", query, output));
            HttpContext.Current = context;
            var page = (Page)BuildManager.CreateInstanceFromVirtualPath("~/xn/collect/collect_begin.aspx", typeof(Page));
            // The page's own exception does not cross back to the test's AppDomain, its text does.
            try { page.ProcessRequest(context); } catch (Exception e) { throw new Exception(e.GetBaseException().ToString()); }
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
                Assert.Contains("成功采集", Begin("ItemID=" + id));
                Assert.Equal("1", Site.Sql("select count(*) from xn_Article where SortID=" + sort));
                Assert.Equal("采集新闻1|正文1|作者甲|" + root + "a1.html|1",
                    Site.Sql("select Title||'|'||Content||'|'||Author||'|'||CollectUrl||'|'||IsCollect from xn_Article where SortID=" + sort));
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
                string id = Job(root + "l1.html", root + "l{$ID}.html");
                Assert.Contains("collect_begin.aspx?ItemID=" + id + "&page=2\"", Begin("ItemID=" + id));
                Assert.Contains("采集新闻2", Begin("ItemID=" + id + "&page=2"));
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
                Assert.Equal("job|gb2312|http://127.0.0.1/list.html|0|<ul>|href=\"|<h1>|</div>|<i>|1|0",
                    string.Join("|", item.ItemName, item.Charset, item.ListUrl, item.ListPaingType, item.ListLeft, item.PageUrlLeft,
                        item.TitleLeft, item.ContentRight, item.AuthorLeft, item.IsSaveBeyond, item.IsHaveSameTitle));
                item.ItemName = "job-复件";
                item.SaveCollectItem();
                Assert.Equal(id, item.id);
                Assert.Equal("job-复件|first", Site.Sql("select ItemName||'|'||LastCollectPage from xn_Collect where id=" + id));
                Assert.False(new CollectItem("999999").GetCollectItem());
            });
        }

        [Fact]
        public void MarkersPickTheFirstSpanAndMakeLinksAbsolute()
        {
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
