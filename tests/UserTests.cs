/*
 * Tests the CMS user pages and their business class by building fake logged-in requests, then
 * checking the xn_User table with direct SQL. Each test runs inside Site.Run. As sets up a request
 * for a named user. Save drives bu_user_edit.Save with the powers ticked. Show executes a real
 * .aspx page against a context. Delete chains As and Show so a deletion travels through the list
 * page's own link, like a browser session would.
 */
using System;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;
using System.Web.UI.WebControls;
using CMS.Business.xn.user;
using CMS.Config;
using rallarix.fun;
using Xunit;

namespace Tests
{
    public class UserTests
    {
        /// <summary>A request for a page by a logged-in user (cookie and session agree, as after login).</summary>
        static HttpContext As(string user, string page, string query = "", HttpContext sameSession = null)
        {
            // The user's ID is read back from xn_User by name, so the user must already exist;
            // AddUser or the seeded admin provides that.
            var context = Site.Request(page, query);
            string id = Site.Sql("select ID from xn_User where UserName='" + user + "'");
            context.Request.Cookies.Add(new HttpCookie(Web.GetUserIDSessionKey(), id));
            // Copying the earlier session's keys lets a follow-up request carry whatever the first
            // page stored there, as a real browser session would.
            if (sameSession != null)
                foreach (string key in sameSession.Session.Keys) context.Session[key] = sameSession.Session[key];
            // This is set after the copy, so the user given here always wins over an ID carried
            // over from sameSession.
            context.Session[Web.GetUserIDSessionKey()] = id;
            return context;
        }

        static void AddUser(string name, string power)
        {
            Site.Sql("insert into xn_User (UserName, Password, Power) values ('" + name + "', '', '" + power + "')");
        }

        /// <summary>What user_edit's but_Save_Click passes, the ticked boxes named in powers.</summary>
        static string Save(string name, string password, string password2, string powers)
        {
            // Wrapping in commas matches whole names only, e.g. powers "Article_Add,Collect_Admin"
            // becomes ",Article_Add,Collect_Admin," and matches ",Collect_Admin,". An empty powers
            // string ticks nothing.
            Func<string, bool> p = n => ("," + powers + ",").Contains("," + n + ",");
            return new bu_user_edit().Save(name, password, password2, p("User_Add"), p("User_Edit"), p("User_Del"), p("UserSelf_Edit"),
                p("Sort_Add"), p("Sort_Edit"), p("Sort_Del"), p("Sort_Unite"), p("One_Admin"),
                p("Article_Add"), p("Article_Edit"), p("Article_Del"), p("ArticleSelf_Edit"), p("ArticleSelf_Del"),
                p("GuestBook_Admin"), p("Comment_Admin"), p("Link_Admin"), p("Collect_Admin"), p("Create_Admin"), p("Watermark_Admin"));
        }

        /// <summary>Runs a page of the site as the server does, markup and all.</summary>
        static Page Show(HttpContext context, string page)
        {
            var handler = (Page)BuildManager.CreateInstanceFromVirtualPath("~/" + page, typeof(Page));
            // Response.Redirect or End aborts the thread; resetting the abort lets the test
            // continue and inspect the response or page afterwards.
            try { handler.ProcessRequest(context); }
            catch (System.Threading.ThreadAbortException) { System.Threading.Thread.ResetAbort(); }
            return handler;
        }

        /// <summary>Opens user_list as the user, then follows its delete link (the list's own URL and the ids) in that session.</summary>
        static void Delete(string user, string ids)
        {
            var list = As(user, "xn/user/user_list.aspx");
            // If the URL has no '?', IndexOf gives -1 and the whole text is used as the query.
            string url = ((TextBox)Show(list, "xn/user/user_list.aspx").FindControl("txt_ThisUrl")).Text;
            // Passing list as sameSession keeps what the first view stored in the session for the
            // delete request.
            Show(As(user, "xn/user/user_list.aspx", url.Substring(url.IndexOf('?') + 1) + "&DelUserIDS=" + ids, list), "xn/user/user_list.aspx");
        }

        [Fact]
        public void AddThenEditKeepsABlankPasswordAndPowersTheEditorLacks()
        {
            Site.Run(() =>
            {
                // Only the request set-up matters here; the returned context is discarded.
                As("admin", "xn/user/user_edit.aspx");
                string id = Save("u_edit", "pw1", "pw1", "Article_Add,Collect_Admin");
                Assert.True(TextSet.IsInteger(id));
                Assert.Equal(MD5.GetMD5("pw1"), Site.Sql("select Password from xn_User where ID=" + id));

                AddUser("u_editor", "User_Edit,Article_Add");
                As("u_editor", "xn/user/user_edit.aspx", "id=" + id);
                // A blank password and repeat leave the stored hash unchanged, and the existing ID
                // comes back.
                Assert.Equal(id, Save("u_edit", "", "", "Article_Edit,Link_Admin"));
                Assert.Equal(MD5.GetMD5("pw1"), Site.Sql("select Password from xn_User where ID=" + id));
                // The editor holds User_Edit and Article_Add only. So Collect_Admin, which the
                // editor lacks, survives. Article_Edit and Link_Admin, which the editor cannot
                // grant, are dropped.
                Assert.Equal("Collect_Admin", Site.Sql("select Power from xn_User where ID=" + id));

                As("admin", "xn/user/user_edit.aspx", "id=" + id);
                Assert.Equal(id, Save("u_edit", "pw2", "pw2", "Article_Edit"));
                Assert.Equal(MD5.GetMD5("pw2"), Site.Sql("select Password from xn_User where ID=" + id));
                Assert.Equal("Article_Edit", Site.Sql("select Power from xn_User where ID=" + id));
            });
        }

        [Fact]
        public void ADuplicateNameOrAMismatchedRepeatIsRefused()
        {
            Site.Run(() =>
            {
                As("admin", "xn/user/user_edit.aspx");
                // The first message is the duplicate-name refusal, the second the mismatched
                // repeat; Save returns these instead of an ID.
                Assert.Equal("此用户名已经存在", Save("admin", "pw", "pw", "User_Add"));
                Assert.Equal("两次输入密码不一致", Save("u_new", "pw", "pwx", "User_Add"));
                // A count of 1 means only the existing admin row is there and u_new was never
                // inserted.
                Assert.Equal("1", Site.Sql("select count(*) from xn_User where UserName in ('admin','u_new')"));
            });
        }

        [Fact]
        public void DeleteNeedsUserDelAndNeverTheDeleterHimself()
        {
            Site.Run(() =>
            {
                AddUser("u_del1", "");
                AddUser("u_del2", "");
                AddUser("u_adder", "User_Add");
                string one = Site.Sql("select ID from xn_User where UserName='u_del1'");
                string two = Site.Sql("select ID from xn_User where UserName='u_del2'");
                string admin = Site.Sql("select ID from xn_User where UserName='admin'");

                // u_adder has User_Add but not User_Del, so the row must survive.
                Delete("u_adder", one);
                Assert.Equal("1", Site.Sql("select count(*) from xn_User where ID=" + one));
                // A link that the admin's list did not give deletes nothing.
                Show(As("admin", "xn/user/user_list.aspx", "DelUserIDS=" + one), "xn/user/user_list.aspx");
                Assert.Equal("1", Site.Sql("select count(*) from xn_User where ID=" + one));

                // A user with no powers is sent to login.aspx instead of seeing the list.
                var context = As("u_del1", "xn/user/user_list.aspx");
                Show(context, "xn/user/user_list.aspx");
                Assert.EndsWith("login.aspx", context.Response.RedirectLocation);

                // Of the three IDs, only the admin's own row must remain after the delete.
                Delete("admin", admin + "," + one + "," + two);
                Assert.Equal("1", Site.Sql("select count(*) from xn_User where ID in (" + admin + "," + one + "," + two + ")"));
                Assert.Equal("1", Site.Sql("select count(*) from xn_User where ID=" + admin));
            });
        }
    }
}
