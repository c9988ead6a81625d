/*
 * Calls bu_Login.CheckUserLogin for the seeded admin account inside the site application, after
 * planting a known check code in the session of a fake login request. A success returns "0", puts
 * the user's ID in the session and raises LoginTimes by one, and each failure returns its own
 * message.
 */
using System.Web;
using CMS.Business.xn;
using CMS.Config;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        static string Login(string password, string typedCode)
        {
            var context = Site.Request("xn/login.aspx");
            // The typed code is checked against this value, so "1234" passes and "9999" fails.
            context.Session[Img.CheckCodeSessionKey] = "1234";
            return new bu_Login().CheckUserLogin("admin", password, typedCode);
        }

        [Fact]
        public void SeededAdminWithTheRightCodeIsLoggedIn()
        {
            Site.Run(() =>
            {
                string before = Site.Sql("select LoginTimes from xn_User where UserName='admin'");
                Assert.Equal("0", Login("admin", "1234"));
                Assert.Equal(Site.Sql("select ID from xn_User where UserName='admin'"), HttpContext.Current.Session[Web.GetUserIDSessionKey()]);
                Assert.Equal(int.Parse(before) + 1, int.Parse(Site.Sql("select LoginTimes from xn_User where UserName='admin'")));
            });
        }

        [Fact]
        public void WrongCheckCodeOrPasswordIsRefused()
        {
            Site.Run(() =>
            {
                Assert.Equal("验证码不正确！", Login("admin", "9999"));
                Assert.Equal("用户名或密码不正确！", Login("wrong", "1234"));
                // Site.Request makes a fresh session on every call, so this checks the session of
                // the last refused attempt.
                Assert.Null(HttpContext.Current.Session[Web.GetUserIDSessionKey()]);
            });
        }
    }
}
