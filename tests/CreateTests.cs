/*
 * Tests static page generation. Seed makes, once per run and in the shared database, a root with
 * two categories and their articles, keeping the ids in static fields; each test still calls it so
 * a request context exists. Do runs a generator's Do with a template, appending a fresh connection
 * and a Page, and Written reads the file it produced under Site.Root. Connection, command and
 * reader objects are made and used by name through reflection. Other tests call readdo's batch
 * method, click create_hot, and page rows through PageSet.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.UI;
using CMS.Business.comm;
using CMS.Business.xn.create;
using CMS.Config;
using Xunit;

namespace Tests
{
    public class CreateTests
    {
        // Root > news (three visible articles then a hidden one, read through ct_read.html) and pic
        // (one article with six pictures), made once in the shared database.
        static string news, pic;
        /// <summary>
        /// Ids of the four news articles in insert order; art[3] is the hidden one.
        /// </summary>
        static string[] art;

        static string Insert(string table, string columnsAndValues)
        {
            Site.Sql("insert into " + table + " " + columnsAndValues);
            // max(id) is taken as the row just inserted.
            return Site.Sql("select max(id) from " + table);
        }

        static void Seed()
        {
            // Runs before the early return, so every test gets a current request even when the
            // data already exists.
            Site.Request("xn/create/article_index.aspx");
            // Statics live for the whole test run, so the tree and articles are made only on the
            // first call.
            if (news != null) return;
            Directory.CreateDirectory(Site.Root + "ct");
            // The read template used by news: the title plus the paged content tag.
            File.WriteAllText(Site.Root + "ct_read.html", "<h1>{$Title$}</h1>{*$ContentWithPage(text)$*}");
            // ParentID -1 and ChildCount 2 mark the root that holds news and pic.
            string root = Insert("xn_Sort", "(Caption, ParentID, Depth, ChildCount) values ('根', -1, 0, 2)");
            news = Insert("xn_Sort", "(Caption, ParentID, Depth, Folder, ReadTemplet) values ('新闻', " + root + ", 1, '~/ct', '~/ct_read.html')");
            pic = Insert("xn_Sort", "(Caption, ParentID, Depth, Folder) values ('图片', " + root + ", 1, '~/ct')");
            art = new string[4];
            for (int i = 0; i < 4; i++)
                art[i] = Insert("xn_Article", "(HtmlUrl, Title, Content, SortID, Hide) values ('~/ct/a" + i + ".html', '文章" + i + "', '<p>正文" + i + "</p>', " + news + ", " + (i == 3 ? 1 : 0) + ")");
            // Six pictures, so splitting four a page gives two pages.
            Site.Sql("insert into xn_Article (HtmlUrl, Title, SortID, AllPicUrl) values ('~/ct/p.html', '图集', " + pic + ", '/1.png,/2.png,/3.png,/4.png,/5.png,/6.png')");
        }

        // The SqlClient stand-in shares its type names with System.Data's, so the tests reach it and
        // the methods taking it through reflection.
        static object New(string type, params object[] args)
        {
            return System.Activator.CreateInstance(typeof(DB).Assembly.GetType("System.Data.SqlClient." + type), args);
        }

        static object Call(object target, string method, params object[] args)
        {
            // Finds the public method by name alone and invokes it on the target.
            return target.GetType().GetMethod(method).Invoke(target, args);
        }

        static object Open()
        {
            object conn = New("SqlConnection", DB.ConnectionString);
            Call(conn, "Open");
            return conn;
        }

        /// <summary>Runs a generator's Do(..., ref conn, page) on a connection of its own.</summary>
        static int Do(object generator, params object[] args)
        {
            object conn = Open();
            // The connection and a Page placed at readdo.aspx are appended after the caller's
            // arguments, matching the order Do takes them in.
            var all = new List<object>(args) { conn, new Page { AppRelativeVirtualPath = "~/xn/create/readdo.aspx" } };
            // The int is the generator's result code: 0 when written, and 1 for an unknown id, as
            // the read test shows; the connection is closed even when Do throws.
            try { return (int)Call(generator, "Do", all.ToArray()); }
            finally { Call(conn, "Close"); }
        }

        static string Written(string url) { return File.ReadAllText(Site.Root + url); }

        [Fact]
        public void BeginWritesTheHomePageFromTheIndexTemplate()
        {
            Site.Run(() =>
            {
                Seed();
                var page = new WebUI.xn.create.create_index { AppRelativeVirtualPath = "~/xn/create/article_index.aspx" };
                var jinDu = new System.Web.UI.WebControls.Literal();
                BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
                // JinDu is non-public, so reflection sets it to a Literal whose text receives the
                // result link.
                page.GetType().GetField("JinDu", own).SetValue(page, jinDu);
                page.GetType().GetMethod("but_Begin_Click", own).Invoke(page, new object[] { page, System.EventArgs.Empty });
                Assert.Equal("<a href=\"/index.html\" target=\"_blank\">成功生成首页</a>", jinDu.Text);
                string html = Written("index.html");
                Assert.Contains("<title>" + Web.GetWebIndexTitle() + "</title>", html);
                Assert.Contains("<li>", html);
                // No "{$" left means every tag of the index template was replaced.
                Assert.DoesNotContain("{$", html);
            });
        }

        [Fact]
        public void IndexFillsItsLabelsAndListsOnlyVisibleArticles()
        {
            Site.Run(() =>
            {
                Seed();
                // The full GetSortArtList call lists the visible news articles by id ascending,
                // each as <li>Title@HtmlUrl inside [ ]; the two-argument call only loses its tag
                // marks, and the unknown {$Nothing$} is left as written.
                Do(new index(), "<title>{$PageTitle$}</title>{$WebIndexUrl$}|{$GetSortArtList(" + news + ",10,,id asc,0,0,[,],*1*li*2*{#Title#}@{#HtmlUrl#})$}|{$GetSortArtList(" + news + ",10)$}|{$Nothing$}");
                string url = Web.WebIndexUrl;
                // HtmlUrl's "~" becomes WebIndexUrl, and art[3] is missing because it is hidden.
                Assert.Equal("<title>" + Web.GetWebIndexTitle() + "</title>" + url + "|[<li>文章0@" + url + "/ct/a0.html<li>文章1@" + url + "/ct/a1.html<li>文章2@" + url + "/ct/a2.html]|GetSortArtList(" + news + ",10)|{$Nothing$}", Written("index.html"));
            });
        }

        [Fact]
        public void ReadWritesArticleWithPlaceNeighboursAndSplitsPicturesFourAPage()
        {
            Site.Run(() =>
            {
                Seed();
                string url = Web.WebIndexUrl;
                // The page title joins the article title and its category; the neighbours of
                // art[1] are art[0] and art[2].
                Assert.Equal(0, Do(new read(), art[1], "{$PageTitle$}|{$Place$}|{$PreviousAndNext$}|{*$ContentWithPage(text)$*}"));
                Assert.Equal("文章1新闻|<a href=\"" + url + "\" target=\"_blank\">首页</a> &gt; <a href=\"" + url + "/ct\" target=\"_blank\">新闻</a> &gt; 文章1|"
                    + "上一篇：<a href=\"" + url + "/ct/a0.html\" target=\"_blank\">文章0</a> 下一篇：<a href=\"" + url + "/ct/a2.html\" target=\"_blank\">文章2</a>|<p>正文1</p>", Written("ct/a1.html"));

                string id = Site.Sql("select id from xn_Article where HtmlUrl='~/ct/p.html'");
                // Six pictures at four a page: p.html holds /1.png to /4.png, and p_2.html holds
                // the rest with a page-2 title suffix and a link back to p.html.
                Do(new read(), id, "{$PageTitle$}{*$ContentWithPage(pic)$*}");
                string one = Written("ct/p.html"), two = Written("ct/p_2.html");
                Assert.StartsWith("图集<p>", one);
                Assert.Contains("/4.png", one);
                Assert.DoesNotContain("/5.png", one);
                Assert.StartsWith("图集-第2页<p>", two);
                Assert.Contains("/6.png", two);
                Assert.Contains("<a href=\"" + url + "/ct/p.html\">上一页</a>", two);

                // An id with no article returns 1.
                Assert.Equal(1, Do(new read(), "999999", "{*$ContentWithPage(text)$*}"));
            });
        }

        [Fact]
        public void OneWritesSinglePageIntoItsNewFolder()
        {
            Site.Run(() =>
            {
                Seed();
                string id = Insert("xn_One", "(Caption, HtmlUrl, Title, Description) values ('关于', '~/ct/one/about.html', '关于我们', '<b>简介</b>')");
                // The Description's <b> tags are stripped, and the file is written into the new
                // folder ct/one.
                Assert.Equal(0, Do(new one(), id, "{$PageTitle$}|{$Description$}|{$WebIndexUrl$}|{$Nothing$}"));
                Assert.Equal("关于我们|简介|" + Web.WebIndexUrl + "|{$Nothing$}", Written("ct/one/about.html"));
            });
        }

        [Fact]
        public void SortOfACategoryWithChildrenLinksEachChildFolder()
        {
            Site.Run(() =>
            {
                Seed();
                string parent = Insert("xn_Sort", "(Caption, ParentID, Depth, Folder, ChildCount) values ('父', 0, 1, '~/ctp', 1)");
                string child = Insert("xn_Sort", "(Caption, ParentID, Depth, Folder) values ('子', " + parent + ", 2, '~/ctp/c')");
                Insert("xn_Article", "(HtmlUrl, Title, SortID, Hide, AddTime, UpdateTime) values ('~/ctp/c/a.html', '子文', " + child + ", 0, '2000-01-01', '2000-01-02')");
                // For a category with children, SortWithPage lists the children's articles, and
                // {#Caption#} and {#Folder#} name the child each one comes from.
                Assert.Equal(0, Do(new sort(), parent, "{*$SortWithPage(10,,id desc,0,0,0,[,],,,,{#Title#}:{#Caption#}@{#Folder#})$*}"));
                // The list is written to the parent folder's index.html.
                Assert.Equal("[子文:子@" + Web.WebIndexUrl + "/ctp/c]", Written("ctp/index.html"));
            });
        }

        /// <summary>readdo.aspx's answer to one batch request (what its Page_Load writes).</summary>
        static string Readdo(string query)
        {
            Site.Request("xn/create/readdo.aspx", "SortID=" + news + "&OrderBy=id&" + query);
            var page = new WebUI.xn.create.readdo { AppRelativeVirtualPath = "~/xn/create/readdo.aspx" };
            // CreateBegin is private and returns the text Page_Load would write; the request above
            // supplies its query.
            return (string)typeof(WebUI.xn.create.readdo).GetMethod("CreateBegin", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
        }

        [Fact]
        public void ReaddoWritesOneBatchAPageAndAnswersWithTheMaxPage()
        {
            Site.Run(() =>
            {
                Seed();
                // Removes article files from earlier runs, so the existence checks reflect only
                // this test.
                foreach (string f in Directory.GetFiles(Site.Root + "ct", "a*.html")) File.Delete(f);
                // The reply echoes CreateCount, the page and the batch size, then the last page:
                // four news articles at two a page give 2. Page 1 in ascending order writes only
                // a0 and a1.
                Assert.Equal("0,1,2,2", Readdo("CreateCount=0&NowPage=1&OneCount=2&IsOrderASC=1"));
                Assert.Equal("<h1>文章0</h1><p>正文0</p>", Written("ct/a0.html"));
                Assert.False(File.Exists(Site.Root + "ct/a2.html"));
                // Page 2 writes a2 and a3; the hidden article is written too.
                Assert.Equal("2,2,2,2", Readdo("CreateCount=2&NowPage=2&OneCount=2&IsOrderASC=1"));
                Assert.True(File.Exists(Site.Root + "ct/a3.html"));
                // A page past what CreateCount allows stops the batches; OneCount below 1 counts 1.
                Assert.Equal("2,5,2,5", Readdo("CreateCount=2&NowPage=5&OneCount=2"));
                // NowPage 0 and OneCount 0 are both raised to 1, so the four articles give a last
                // page of 4.
                Assert.Equal("0,1,1,4", Readdo("CreateCount=0&NowPage=0&OneCount=0"));
            });
        }

        [Fact]
        public void HotListPagerLinksOnlyPagesThatAreWritten()
        {
            Site.Run(() =>
            {
                Seed();
                var page = Site.NewPage<WebUI.xn.create.create_hot>("xn/create/create_hot.aspx");
                page.AppRelativeVirtualPath = "~/xn/create/create_hot.aspx";
                Site.Click(page, "but_Begin_Click");
                // Everything after the pagination div's opening tag is the pager.
                string pager = Written("hot/index.html").Split(new[] { "<div id=\"pagination\">" }, 0)[1];
                // Captures the file name after /hot/; an empty capture means a link to the folder
                // itself.
                var links = System.Text.RegularExpressions.Regex.Matches(pager, "href=\"[^\"]*/hot/([^\"]*)\"");
                Assert.NotEmpty(links);
                // Page 1 is hot/index.html, so a one-page list's last-page link is the folder itself.
                foreach (System.Text.RegularExpressions.Match link in links)
                    Assert.True(File.Exists(Site.Root + "hot/" + (link.Groups[1].Value == "" ? "index.html" : link.Groups[1].Value)), link.Value);
            });
        }

        static List<string> Rows(int page, bool asc)
        {
            object conn = Open();
            // Two rows a page from xn_Article, ordered and keyed by id and filtered to the news
            // category; the command wraps the open connection.
            object[] args = { 2, page, "id", "[xn_Article]", "id", asc, "SortID=" + news, New("SqlCommand", "", conn) };
            object r = typeof(PageSet).GetMethod("GetPageDataReader").Invoke(null, args);
            var list = new List<string>();
            while ((bool)Call(r, "Read")) list.Add(Call(r, "get_Item", "id").ToString());
            // Reader and connection are closed by hand because the objects are only reached
            // through reflection.
            Call(r, "Close");
            Call(conn, "Close");
            return list;
        }

        [Fact]
        public void PageSetReturnsThePageOfRowsInEitherOrder()
        {
            Site.Run(() =>
            {
                Seed();
                // All four news rows count, the hidden one too, since the filter is only SortID;
                // descending order reverses them, so page 1 gives art[3] and art[2].
                Assert.Equal(new[] { art[0], art[1] }, Rows(1, true));
                Assert.Equal(new[] { art[2], art[3] }, Rows(2, true));
                Assert.Equal(new[] { art[3], art[2] }, Rows(1, false));
                Assert.Equal(new[] { art[1], art[0] }, Rows(2, false));
            });
        }
    }
}
