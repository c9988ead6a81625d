/*
 * Drives the admin pages without a web server. NewPage builds a page bound to a request and gives
 * every control field a fresh control, Click invokes a named handler, and Field reads a control
 * back. Each test seeds xn_Article (and xn_Sort) through Site.Sql inside Site.Run, runs one
 * handler, then checks columns with Col, treating an empty result as a row that was deleted.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebUI.xn.admin;
using Xunit;

namespace Tests
{
    public static partial class Site
    {
        /// <summary>A page of type T for a request of <paramref name="page"/> (Mono's Page.SetContext, as its
        /// ProcessRequest does), each control field set to a new control.</summary>
        public static T NewPage<T>(string page, string query = "") where T : Page, new()
        {
            T p = new T();
            typeof(Page).GetMethod("SetContext", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p, new object[] { Request(page, query) });
            // Every non-public instance field whose type is a Control, except HtmlForm, gets a new
            // instance from its parameterless constructor, so handlers find their controls
            // non-null. A control type without such a constructor would make Activator throw here.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (typeof(Control).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(HtmlForm))
                    f.SetValue(p, Activator.CreateInstance(f.FieldType));
            return p;
        }

        /// <summary>Runs a page's event handler (Page_Load, but_Begin_Click ...).</summary>
        public static void Click(Page p, string handler)
        {
            // The handler must be a non-public instance method with the (object, EventArgs)
            // signature; the page itself is passed as sender.
            p.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p, new object[] { p, EventArgs.Empty });
        }

        /// <summary>A page's control field.</summary>
        public static T Field<T>(Page p, string id)
        {
            // The field is looked up by its exact name among non-public instance fields and cast
            // to T, so a wrong T throws InvalidCastException.
            return (T)p.GetType().GetField(id, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p);
        }
    }

    public class AdminTests
    {
        // Inserts an article and returns its id.
        static string Article(string title, int sort, string keywords = "", string picUrl = "", string allPicUrl = "", int imgNews = 1)
        {
            // Values are spliced into the SQL text. The trailing select last_insert_rowid() runs
            // in the same call, so its value is the id this insert assigned.
            return Site.Sql("insert into xn_Article (Title, SortID, Keywords, PicUrl, AllPicUrl, ImgNews) values ('" + title + "', " + sort +
                ", '" + keywords + "', '" + picUrl + "', '" + allPicUrl + "', " + imgNews + "); select last_insert_rowid()");
        }

        static string Col(string column, string id)
        {
            return Site.Sql("select " + column + " from xn_Article where id=" + id);
        }

        // A PNG under the web root: noise makes it large, a plain 4x4 one is tiny.
        static string Picture(string name, int size, bool noise)
        {
            // Seeding by name length makes the noise repeatable: "big.png" and "bad.png" both give
            // seed 7. Noise keeps PNG compression from shrinking the file, so a 60x60 noisy
            // picture is larger on disk than a 50x50 one, and a plain 4x4 red one is smallest.
            var rnd = new Random(name.Length);
            using (var bmp = new Bitmap(size, size))
            {
                for (int x = 0; x < size; x++)
                    for (int y = 0; y < size; y++)
                        bmp.SetPixel(x, y, noise ? Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256)) : Color.Red);
                Directory.CreateDirectory(Site.Root + "upload");
                bmp.Save(Site.Root + "upload/" + name, ImageFormat.Png);
            }
            // The root-relative URL is the form stored in PicUrl and AllPicUrl.
            return "/upload/" + name;
        }

        [Fact]
        public void KeywordsAreFilledOnlyWhereEmptyUnlessAll()
        {
            Site.Run(() =>
            {
                // The first run fills Keywords only on the article whose Keywords is empty. The
                // second run, with CheckBox1 checked, also overwrites the article that already had
                // keywords.
                string empty = Article("汽车财经周报", 1), kept = Article("体育赛事", 1, "旧词");
                var page = Site.NewPage<add_Keywords>("xn/admin/add_Keywords.aspx");
                Site.Click(page, "but_Begin_Click");
                Assert.Equal("财经,汽车", Col("Keywords", empty));
                Assert.Equal("旧词", Col("Keywords", kept));
                Assert.StartsWith("成功更新", Site.Field<Label>(page, "lab_Count").Text);

                page = Site.NewPage<add_Keywords>("xn/admin/add_Keywords.aspx");
                Site.Field<CheckBox>(page, "CheckBox1").Checked = true;
                Site.Click(page, "but_Begin_Click");
                Assert.Equal("体育", Col("Keywords", kept));
            });
        }

        [Fact]
        public void ArticlesWithoutPicUrlLoseTheImageFlag()
        {
            Site.Run(() =>
            {
                // Both rows start with ImgNews=1 (Article's default), so only the row with an
                // empty PicUrl should drop to 0.
                string none = Article("无图", 1), pic = Article("有图", 1, "", "/upload/a.png");
                var page = Site.NewPage<del_NoPicurl>("xn/admin/del_NoPicurl.aspx");
                Site.Click(page, "but_Begin_Click");
                Assert.Equal("0", Col("ImgNews", none));
                Assert.Equal("1", Col("ImgNews", pic));
            });
        }

        [Fact]
        public void RepeatedTitlesKeepTheHighestIdPerCategoryUnlessS()
        {
            Site.Run(() =>
            {
                // a1 and a2 share a title and category 71, so the lower id, a1, goes. b1 and b2
                // share a title but sit in 71 and 72, so both stay until the s=1 run ignores the
                // category and keeps only the higher id, b2.
                string a1 = Article("重复甲", 71), a2 = Article("重复甲", 71), b1 = Article("重复乙", 71), b2 = Article("重复乙", 72);
                Site.Click(Site.NewPage<del_RepeatTitle>("xn/admin/del_RepeatTitle.aspx"), "but_Begin_Click");
                Assert.Equal("", Col("id", a1));
                Assert.Equal(a2, Col("id", a2));
                Assert.Equal(b1, Col("id", b1));

                Site.Click(Site.NewPage<del_RepeatTitle>("xn/admin/del_RepeatTitle.aspx", "s=1"), "but_Begin_Click");
                Assert.Equal("", Col("id", b1));
                Assert.Equal(b2, Col("id", b2));
            });
        }

        [Fact]
        public void PicturesUnderTheBadSizeAreRemoved()
        {
            Site.Run(() =>
            {
                // The size of bad.png on disk becomes the size in txt_DelBadSize, so the page must
                // recognise pictures of exactly that size.
                string big = Picture("big.png", 60, true), bad = Picture("bad.png", 50, true), tiny = Picture("tiny.png", 4, false);
                // Category 82 is a child of 81, so selecting 81 with chk_WithSon checked covers
                // the articles filed under 82.
                Site.Sql("insert into xn_Sort (id, Caption, ParentID, ChildCount, Depth) values (81, 'a', 0, 1, 0), (82, 'b', 81, 0, 1)");
                string trimmed = Article("好图后坏图", 82, "", big, big + "," + bad + "," + big);
                string tinyFirst = Article("小图在前", 81, "", tiny, tiny + "," + big);
                string remote = Article("远程图", 82, "", big, "http://127.0.0.1:1/r.png," + big);
                string allBad = Article("全是坏图", 82, "", bad, bad + "," + tiny);
                string noFlag = Article("无标记", 82, "", big, big, 0);
                var page = Site.NewPage<del_Picutre_NoPic>("xn/admin/del_Picutre_NoPic.aspx");
                Site.Field<TextBox>(page, "txt_DelBadSize").Text = new FileInfo(Site.Root + bad).Length.ToString();
                // Page_Load runs first because the lb_SortID items, including value 81, are
                // expected to come from it; otherwise FindByValue returns null.
                Site.Click(page, "Page_Load");
                Site.Field<ListBox>(page, "lb_SortID").Items.FindByValue("81").Selected = true;
                Site.Field<CheckBox>(page, "chk_WithSon").Checked = true;
                Site.Click(page, "but_Begin_Click");
                // Bad and remote pictures leave the list wherever they stand; an article with no good one goes.
                Assert.Equal(big + "," + big, Col("AllPicUrl", trimmed));
                Assert.Equal(big + "|" + big, Col("AllPicUrl", tinyFirst) + "|" + Col("AllPicUrl", remote));
                Assert.Equal("", Col("id", allBad) + Col("id", noFlag));
                Assert.Equal("成功删除1条记录", Site.Field<Label>(page, "lab_OK").Text);
            });
        }

        [Fact]
        public void PicUrlBecomesTheThumbnailOfTheFirstPicture()
        {
            Site.Run(() =>
            {
                string pic = Picture("first.png", 300, true);
                // The request names only 90002, yet the assertions expect 90001 to get a thumbnail
                // and 90002, which holds only a remote URL, to be removed.
                Site.Sql("insert into xn_Article (id, Title, PicUrl, AllPicUrl) values (90001, 't', '', '" + pic + ",/upload/x.png'), (90002, 'r', '', 'http://127.0.0.1:1/r.png')");
                Site.Click(Site.NewPage<update_PicUrl>("xn/admin/update_PicUrl.aspx", "id=90002"), "Page_Load");
                Assert.Equal("/upload/first_s.png|1", Site.Sql("select PicUrl || '|' || ImgNews from xn_Article where id=90001"));
                // The 300x300 source is expected to give a 160x160 thumbnail, saved as first_s.png
                // beside the original.
                using (var img = System.Drawing.Image.FromFile(Site.Root + "upload/first_s.png")) Assert.Equal(new Size(160, 160), img.Size);
                Assert.Equal("", Col("id", "90002"));
            });
        }
    }
}
