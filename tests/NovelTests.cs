/*
 * Tests the collection of a novel from a remote site with CollectSet against a local TestServer
 * that serves fixed gb2312 pages, then the duplicate check of op_xs_Novel.Insert and the writing
 * of a novel's page by create_novel. Markers gives the pairs of left and right markers that
 * bracket each value, pages maps request paths to their HTML, and NovelSite answers from that map
 * or with a 404. The database tests run inside the site application through Site.Run.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web.UI.WebControls;
using Novel.Business.xs.collect;
using Novel.Database.Operating;
using Novel.Database.Structure;
using Xunit;

namespace Tests
{
    public class NovelTests
    {
        // The markers collect_begion sets for the novel site.
        static st_xs_Collect Markers()
        {
            // Each Left/Right pair brackets one value in a page; Charset is how the fetched bytes
            // are decoded.
            return new st_xs_Collect
            {
                Charset = "gb2312",
                NovelNameLeft = "<h1 class=\"articlename\" style=\"display:inline\">", NovelNameRight = "</h1>",
                NovelAuthorLeft = "本书作者：</strong>", NovelAuthorRight = "</td>",
                NovelSortNameLeft = "本书类别：</strong>", NovelSortNameRight = "</td>",
                NovelSummaryLeft = "</strong>内容简介：", NovelSummaryRight = "</div>",
                NovelUpdateTimeLeft = "最后更新：</strong>", NovelUpdateTimeRight = "</td>",
                NovelStateNameLeft = "文章状态：</strong>", NovelStateNameRight = "</td>",
                NovelPicUrlLeft = "<img class=\"picborder\" src=\"", NovelPicUrlRight = "\"",
                NovelVolumeURLForCollectLeft = "<div style=\"padding-top:5px\"> <a href=\"", NovelVolumeURLForCollectRight = "\"><img",
                ChapterUrlListLeft = "<table class=\"acss\">", ChapterUrlListRight = "</table>",
                VolumeNameLeft = "<div class=\"dvcss\">", VolumeNameRight = "</div>",
                ChapterUrlLeft = "<div class=\"dccss\"><a href=\"", ChapterUrlRight = "\"",
                ChapterNameLeft = "<div id=\"title\">", ChapterNameRight = "</div>",
                ChapterContentLeft = "<div id=\"content\">", ChapterContentRight = "<script",
            };
        }

        /// <summary>
        /// The info page, the chapter index with volume headings between chapter links, a chapter
        /// whose text is followed by a script, and a chapter with a title but no content markers.
        /// </summary>
        static readonly Dictionary<string, string> pages = new Dictionary<string, string>
        {
            { "/info/1.htm", "<h1 class=\"articlename\" style=\"display:inline\">星河</h1><td><strong>本书作者：</strong>林一</td><td><strong>本书类别：</strong>科幻</td>"
                + "<img class=\"picborder\" src=\"/img/1.jpg\" /><div style=\"padding-top:5px\"> <a href=\"/html/1/\"><img src=\"r.gif\"></a></div>" },
            { "/html/1/", "<table class=\"acss\"><div class=\"dccss\"><a href=\"10.html\">序</a></div><div class=\"dvcss\">第一卷</div><div class=\"dccss\"><a href=\"11.html\">一</a></div>"
                + "<div class=\"dvcss\">第二卷</div><div class=\"dccss\"><a href=\"21.html\">二</a></div></table>" },
            { "/html/1/11.html", "<div id=\"title\">第一章 出发</div><div id=\"content\">　　正文<br />下一段<script src=\"/ad/3.js\"></script></div>" },
            { "/html/1/12.html", "<div id=\"title\">第二章</div>" },
        };

        static void NovelSite(System.Net.HttpListenerContext c)
        {
            string page;
            // Any other path gets a 404 with no body, which the failure test relies on.
            if (pages.TryGetValue(c.Request.Url.AbsolutePath, out page)) TestServer.Send(c, page, "gb2312"); else c.Response.StatusCode = 404;
        }

        [Fact]
        public void CollectSetReadsANovelItsChapterIndexAndAChapter()
        {
            using (var site = new TestServer(NovelSite))
            {
                var cfg = Markers();
                var novel = new st_xs_Novel();
                // An empty string means the novel was read.
                Assert.Equal("", CollectSet.GetNovel(ref novel, site.Url + "info/1.htm", ref cfg));
                // Relative links are resolved against the site: "/img/1.jpg" becomes site.Url +
                // "img/1.jpg".
                Assert.Equal(new[] { "星河", "林一", "科幻", site.Url + "img/1.jpg", site.Url + "html/1/" },
                    new[] { novel.Name, novel.Author, novel.SortName, novel.PicUrl, novel.NovelVolumeURLForCollect });

                string error = "";
                // The links are relative to the index page "html/1/"; the volume headings are not
                // in the result and the links keep their page order.
                Assert.Equal(new[] { "10.html", "11.html", "21.html" }.Select(u => site.Url + "html/1/" + u), CollectSet.GetChapterUrlS(novel.NovelVolumeURLForCollect, ref cfg, ref error));

                var chapter = new st_xs_Chapter();
                Assert.Equal("", CollectSet.GetChapter(ref chapter, site.Url + "html/1/11.html", ref cfg));
                Assert.Equal("第一章 出发", chapter.Name);
                // The content ends at the "<script" marker, so the script and what follows are
                // dropped while the leading full-width spaces stay.
                Assert.Equal("　　正文<br />下一段", chapter.Content);
            }
        }

        [Fact]
        public void CollectSetReportsPagesItCannotRead()
        {
            using (var site = new TestServer(NovelSite))
            {
                var cfg = Markers();
                var novel = new st_xs_Novel();
                // The 404 for info/2.htm gives a message containing 失败 and leaves the novel
                // untouched, so Name stays null.
                Assert.Contains("失败", CollectSet.GetNovel(ref novel, site.Url + "info/2.htm", ref cfg));
                Assert.Null(novel.Name);

                string error = "";
                // An unreadable index gives an empty list, and the message comes back through the
                // ref parameter.
                Assert.Empty(CollectSet.GetChapterUrlS(site.Url + "html/2/", ref cfg, ref error));
                Assert.Contains("失败", error);

                var chapter = new st_xs_Chapter();
                // 12.html has a title but no content marker, which gives its own message.
                Assert.Contains("获取不到章节内容", CollectSet.GetChapter(ref chapter, site.Url + "html/1/12.html", ref cfg));
            }
        }

        [Fact]
        public void InsertRefusesANovelStoredAlready()
        {
            Site.Run(() =>
            {
                // Makes HttpContext.Current a request for the collect page before the database
                // calls.
                Site.Request("xs/collect/collect_begion.aspx");
                var novel = new st_xs_Novel { Name = "重名", Author = "甲", SortName = "都市", Summary = "", UpdateTime = "", StateName = "", PicUrl = "", NovelVolumeURLForCollect = "", FromUrl = "" };
                // Insert returns the new row's ID as a string, and "0" when a novel with the same
                // Name and Author is stored already.
                string id = op_xs_Novel.Insert(novel);
                Assert.NotEqual("0", id);
                Assert.Equal("0", op_xs_Novel.Insert(novel));
                Assert.Equal(id, op_xs_Novel.GetID("重名", "甲"));
                novel.Author = "乙";
                // The same name with another author is accepted as a new novel.
                Assert.NotEqual("0", op_xs_Novel.Insert(novel));
                Assert.Equal("1", Site.Sql("select count(*) from xs_Novel where Name='重名' and Author='甲'"));
                // The category named by SortName is stored once, and both novels point at it.
                Assert.Equal("1", Site.Sql("select count(*) from xs_Sort where Caption='都市'"));
                Assert.Equal("1", Site.Sql("select count(distinct SortID) from xs_Novel where Name='重名'"));
            });
        }

        /// <summary>
        /// Exposes the page's Click handler; a new Label stands in for the one the page markup
        /// would make.
        /// </summary>
        class NovelPage : WebUI.xs.create.create_novel
        {
            public string Click() { lab_OK = new Label(); but_Begin_Click(null, null); return lab_OK.Text; }
        }

        [Fact]
        public void CreateNovelWritesNovel15FromItsTemplate()
        {
            Site.Run(() =>
            {
                Site.Request("xs/create/create_novel.aspx");
                var novel = new st_xs_Novel { Name = "生成", Author = "丙", SortName = "历史", Summary = "简介", UpdateTime = "2009-01-02", StateName = "连载", PicUrl = "http://p/1.jpg", NovelVolumeURLForCollect = "", FromUrl = "" };
                // Renumbers the inserted row to ID 15, deleting any row that held it first, so the
                // page lands at book/15/index.html, which the test reads.
                Site.Sql("delete from xs_Novel where id=15; update xs_Novel set id=15 where id=" + op_xs_Novel.Insert(novel));
                Assert.Equal("生成完毕", new NovelPage().Click());
                string html = File.ReadAllText(Site.Root + "book/15/index.html");
                foreach (string s in new[] { "<title>生成</title>", "丙", "历史", "简介", "2009-01-02", "连载", "<img src=\"http://p/1.jpg\"", "<a href=\"list.html\">" })
                    Assert.Contains(s, html);
                // No "{$" placeholder of the template is left unfilled.
                Assert.DoesNotContain("{$", html);
            });
        }
    }
}
