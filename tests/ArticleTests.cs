/*
 * Drives the article pages and image helpers in-process by calling page classes and their
 * handlers, then checks the database with SQL and the written files on disk. Editor builds an
 * article_edit with the admin's id in cookie and session and its controls created by hand, then
 * runs Page_Load; Save fills the form and fires the save handler. Leaf supplies a leaf category
 * with a read template, and Picture supplies solid blue images whose sizes and pixels the
 * assertions measure. Database tests run inside Site.Run, the image test works in a temporary
 * folder, and the settings test saves and restores web.config around a restart.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using CMS.Config;
using FredCK.FCKeditorV2;
using rallarix.fun;
using WebUI.xn.article;
using Xunit;
using Image = System.Drawing.Image;

namespace Tests
{
    public class ArticleTests
    {
        /// <summary>article_edit with its controls, opened by the logged-in admin as the page does in Page_Load.</summary>
        class Editor : article_edit
        {
            public Editor(string query)
            {
                // The query picks the category (SortID=...) the form opens with; the returned
                // context is what the cookie and session steps below change.
                var context = Tests.Site.Request("xn/article/article_edit.aspx", query);
                string id = Tests.Site.Sql("select ID from xn_User where UserName='admin'");
                // The admin's id goes into both the request cookie and the session under the same
                // key, so the page's login check can find the admin through either one.
                context.Request.Cookies.Add(new HttpCookie(Web.GetUserIDSessionKey(), id));
                context.Session[Web.GetUserIDSessionKey()] = id;
                // Gives the page its real location, so paths it resolves relative to itself point
                // into xn/article.
                AppRelativeVirtualPath = "~/xn/article/article_edit.aspx";
                // These controls are declared by the markup; Page_Load and but_Save_Click read
                // them, and without these instances the fields would be null.
                lab_PageTitle = new Label(); txt_Title = new TextBox(); txt_Author = new TextBox(); txt_Source = new TextBox();
                txt_AddTime = new TextBox(); txt_HtmlUrl = new TextBox(); txt_PicUrl = new TextBox(); txt_Keywords = new TextBox();
                chk_Hide = new CheckBox(); chk_SortTop = new CheckBox(); chk_HaveWatermark = new CheckBox(); chk_HaveFormatImg = new CheckBox();
                ddl_SortID = new DropDownList(); lb_ReadTemplet = new ListBox(); but_Save = new Button();
                FCKeditor_Description = new FCKeditor(); FCKeditor_Content = new FCKeditor();
                // Runs as a first load with no sender, filling the category list and defaults from
                // the query before any Save.
                Page_Load(null, EventArgs.Empty);
            }

            /// <summary>Types a title and content, clicks save; true when a row was stored.</summary>
            public bool Save(string title, string content, string htmlUrl = "")
            {
                txt_Title.Text = title;
                FCKeditor_Content.Value = content;
                txt_HtmlUrl.Text = htmlUrl;
                // A successful save ends in a redirect, which raises ThreadAbortException;
                // ResetAbort cancels the abort so the test thread goes on to the check below.
                try { but_Save_Click(null, EventArgs.Empty); }
                catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
                // Success is judged by whether any row with this title exists, not by the handler,
                // so a title stored earlier makes this true even when this save was refused.
                return Tests.Site.Sql("select count(*) from xn_Article where Title='" + title + "'") != "0";
            }
        }

        /// <summary>A parent category with one leaf under it; returns the leaf's id.</summary>
        static string Leaf(string folder)
        {
            // The parent has ChildCount 1 and Depth 0; last_insert_rowid() in the same batch
            // returns the id just made.
            string parent = Site.Sql("insert into xn_Sort (Caption, ParentID, ChildCount, Depth, Folder) values ('大类', 0, 1, 0, '~/big'); select last_insert_rowid()");
            // The leaf has no children, has a read template, and has UpdateTime pinned to
            // 2000-01-01 so the save test can see the save touch it.
            return Site.Sql("insert into xn_Sort (Caption, ParentID, ChildCount, Depth, Folder, ReadTemplet, UpdateTime) values ('小类', " + parent + ", 0, 1, '" + folder +
                "', '~/xn_m/talnevia/read.html', '2000-01-01 00:00:00'); select last_insert_rowid()");
        }

        static void Picture(string file, int w, int h)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bmp = new Bitmap(w, h))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
                // The format follows the extension: ".png" gives PNG, and anything else gives
                // JPEG.
                bmp.Save(file, file.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
            }
        }

        [Fact]
        public void SavedArticleIsStoredAndWrittenFromTheReadTemplate()
        {
            Site.Run(() =>
            {
                string sort = Leaf("~/t_save");
                // The 400×300 picture exists on disk, so the image tag in the content below points
                // at a real file the save can shrink.
                Picture(Site.Root + "xn_pic/t_save.jpg", 400, 300);
                var editor = new Editor("SortID=" + sort);
                Assert.True(editor.Save("存一篇", "<p>正文<img src=\"/xn_pic/t_save.jpg\" /></p>"));
                // The first picture in the content becomes the article's picture, as its "_s"
                // thumbnail, and ImgNews is set to 1.
                Assert.Equal("/xn_pic/t_save_s.jpg|1", Site.Sql("select PicUrl || '|' || ImgNews from xn_Article where Title='存一篇'"));
                // The thumbnail size follows the saved thumbnail settings, here 160×160 from a
                // 400×300 source.
                using (var thumb = Image.FromFile(Site.Root + "xn_pic/t_save_s.jpg")) Assert.Equal(new Size(160, 160), thumb.Size);
                Assert.NotEqual("2000-01-01 00:00:00", Site.Sql("select UpdateTime from xn_Sort where id=" + sort));
                // substr(HtmlUrl, 3) drops the leading "~/", turning the page address into a path
                // under Site.Root.
                string html = File.ReadAllText(Site.Root + Site.Sql("select substr(HtmlUrl, 3) from xn_Article where Title='存一篇'"));
                Assert.Contains("<h1>存一篇</h1>", html);
                Assert.Contains("<div id=\"content\"><p>正文<img src=\"/xn_pic/t_save.jpg\" /></p></div>", html);
                Assert.Contains("栏目：小类", html);
                // No "{$" left means every tag in the read template was replaced.
                Assert.DoesNotContain("{$", html);
            });
        }

        [Fact]
        public void ReadPageShowsTheArticleWithItsPictureAddressKeptInTheAttribute()
        {
            Site.Run(() =>
            {
                Assert.True(new Editor("SortID=" + Leaf("~/t_read")).Save("读一篇", "<p>正文</p>"));
                string id = Site.Sql("select id from xn_Article where Title='读一篇'");
                // A double quote is put into PicUrl directly, bypassing the editor, so the read
                // page must encode it inside the src attribute, as the expected &quot; shows.
                Site.Sql("update xn_Article set PicUrl='/xn_pic/a\"b.png' where id=" + id);
                var page = Site.NewPage<article_read>("xn/article/article_read.aspx", "id=" + id);
                page.AppRelativeVirtualPath = "~/xn/article/article_read.aspx";
                // Site.Click calls the named handler on the page.
                Site.Click(page, "Page_Load");
                Assert.Contains("\">读一篇</a>", Site.Field<Label>(page, "lab_PageTitle").Text);
                Assert.Equal("<img src=\"/xn_pic/a&quot;b.png\" alt=\"\" />", Site.Field<Literal>(page, "lit_PicUrl").Text);
            });
        }

        [Fact]
        public void BadFormsAreRefusedAndNotStored()
        {
            Site.Run(() =>
            {
                string sort = Leaf("~/t_bad");
                // The leaf's parent is a category with a child, used below as a target that must
                // be refused.
                string parent = Site.Sql("select ParentID from xn_Sort where id=" + sort);
                Assert.True(new Editor("SortID=" + sort).Save("原有", "<p>x</p>"));
                Assert.False(new Editor("SortID=" + sort).Save("", "<p>x</p>"));
                Assert.Equal("1", Site.Sql("select count(*) from xn_Article where Title='原有'"));
                // The return value is ignored because the row from the first save makes it true;
                // the count staying at 1 shows a duplicate title is refused.
                new Editor("SortID=" + sort).Save("原有", "<p>y</p>");
                Assert.Equal("1", Site.Sql("select count(*) from xn_Article where Title='原有'"));
                // A category that has children cannot hold articles.
                Assert.False(new Editor("SortID=" + parent).Save("放大类", "<p>x</p>"));
                // Empty content is refused.
                Assert.False(new Editor("SortID=" + sort).Save("无内容", ""));
                // A page address in this form, without the "~/" prefix, is refused.
                Assert.False(new Editor("SortID=" + sort).Save("坏路径", "<p>x</p>", "t_bad/a.htm"));
            });
        }

        [Fact]
        public void ImageSetMakesThumbnailsAndStampsWatermarks()
        {
            // A fresh temporary folder per run; these helpers need no site, so there is no
            // Site.Run.
            string dir = Path.Combine(Path.GetTempPath(), "xncms-img-" + Guid.NewGuid().ToString("N")) + "/";
            Picture(dir + "a.jpg", 400, 200);
            // With 3 as the last argument the output is exactly 100×100 from a 400×200 source,
            // while 4 below keeps the aspect ratio: 400×200 scaled by a quarter gives 100×50.
            Assert.True(ImageSet.MakeThumbnail(dir + "a.jpg", dir + "b.jpg", 100, 100, 3));
            Assert.True(ImageSet.MakeThumbnail(dir + "a.jpg", dir + "c.jpg", 100, 100, 4));
            // A missing source yields false rather than an exception.
            Assert.False(ImageSet.MakeThumbnail(dir + "none.jpg", dir + "d.jpg", 100, 100, 3));
            using (var b = Image.FromFile(dir + "b.jpg")) Assert.Equal(new Size(100, 100), b.Size);
            using (var c = Image.FromFile(dir + "c.jpg")) Assert.Equal(new Size(100, 50), c.Size);

            Picture(dir + "big.png", 400, 200);
            using (var sign = new Bitmap(40, 20))
            {
                using (var g = Graphics.FromImage(sign)) g.Clear(Color.Red);
                sign.Save(dir + "sign.png", ImageFormat.Png);
            }
            // The 40×20 red sign lands in the bottom-right corner: (390,190) becomes its exact
            // red, while (350,170), just outside it, stays blue.
            Assert.True(ImageSet.AddImageSignPic(dir + "big.png", dir + "sign.png", 9, 10, 100));
            // With the arguments swapped, the sign (400×200) is larger than the picture it would
            // go on (40×20), and the call returns false.
            Assert.False(ImageSet.AddImageSignPic(dir + "sign.png", dir + "big.png", 9, 10, 100));
            using (var big = new Bitmap(dir + "big.png"))
            {
                Assert.Equal(Color.Red.ToArgb(), big.GetPixel(390, 190).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), big.GetPixel(350, 170).ToArgb());
            }
            Picture(dir + "text.png", 400, 200);
            Assert.True(ImageSet.AddImageSignText(dir + "text.png", "XN", 20));
            using (var text = new Bitmap(dir + "text.png"))
            {
                bool stamped = false;
                // Scans the bottom-right 60×40 block; any pixel that is no longer blue shows the
                // text was drawn there.
                for (int x = 340; x < 400; x++)
                    for (int y = 160; y < 200; y++)
                        stamped |= text.GetPixel(x, y).ToArgb() != Color.Blue.ToArgb();
                Assert.True(stamped);
            }
        }

        [Fact]
        public void SavedPictureSettingsAreReadAfterTheRestart()
        {
            // The save pages write their settings into web.config, so the file is copied here and
            // written back in finally, even when an assertion fails.
            string config = File.ReadAllText(Site.Root + "web.config");
            try
            {
                // The first Apart saves both forms, and its result lets Site.Restarted tell
                // whether the site restarted after the save.
                var apart = Site.Apart(() =>
                {
                    var thumbnail = Site.NewPage<WebUI.xn.Watermark.Thumbnail_Edit>("xn/Watermark/Thumbnail_Edit.aspx");
                    Site.Field<TextBox>(thumbnail, "txt_Width").Text = "120";
                    Site.Field<TextBox>(thumbnail, "txt_Height").Text = "90";
                    Site.Field<RadioButton>(thumbnail, "rad_Type2").Checked = true;
                    Site.Click(thumbnail, "but_Save_Click");
                    var watermark = Site.NewPage<xn_Watermark_Watermark_Edit>("xn/Watermark/Watermark_Edit.aspx");
                    Site.Field<TextBox>(watermark, "txt_wz").Text = "5";
                    Site.Field<TextBox>(watermark, "txt_tmd").Text = "3";
                    Site.Field<TextBox>(watermark, "txt_SYWZ").Text = "XN";
                    Site.Field<TextBox>(watermark, "txt_WZDX").Text = "20";
                    Site.Field<RadioButton>(watermark, "rad_Type2").Checked = true;
                    Site.Click(watermark, "but_Save_Click");
                });
                // The settings are read when the site starts: the save restarts it once its reply is done.
                Assert.True(Site.Restarted(apart));
                Site.Apart(() =>
                {
                    // A request in the restarted site makes it start and read the saved settings
                    // before Img's values are checked.
                    Site.Request("xn/Watermark/Thumbnail_Edit.aspx");
                    // The expected string follows the forms: width 120, height 90, ThumbnailMode 2
                    // from rad_Type2, txt_wz 5, txt_tmd 3, text XN, size 20, and WatermarkType 2
                    // from the watermark page's rad_Type2.
                    Assert.Equal("120 90 2 5 3 XN 20 2", string.Join(" ", Img.ThumbnailWidth, Img.ThumbnailHeight, Img.ThumbnailMode,
                        Img.WatermarkStatus, Img.WatermarkTransparency, Img.WatermarkText, Img.WatermarkTextSize, Img.WatermarkType));
                });
            }
            finally
            {
                File.WriteAllText(Site.Root + "web.config", config);
            }
        }
    }
}
