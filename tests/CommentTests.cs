/*
 * Tests the guestbook and IP lookup pages by running their handlers in-process and capturing what
 * they write. Render sends the response through a memory stream filter and decodes it as UTF-8.
 * Post puts the expected check code in the session, submits the form, and returns the decoded
 * redirect address, which carries the outcome and any message.
 */
using System.IO;
using System.Text;
using System.Web;
using CMS.Config;
using Xunit;

namespace Tests
{
    public class CommentTests
    {
        /// <summary>Runs a page for the current request; returns what it wrote.</summary>
        static string Render(IHttpHandler page, HttpContext context)
        {
            var output = new MemoryStream();
            // The filter receives the response bytes as they are flushed, so the Flush below must
            // run before reading.
            context.Response.Filter = output;
            page.ProcessRequest(context);
            context.Response.Flush();
            return Encoding.UTF8.GetString(output.ToArray());
        }

        /// <summary>Sends the guestbook form with the check code the session holds; returns where it lands.</summary>
        static string Post(string content, string typedCode, string sessionCode, string qqh = "0")
        {
            var context = Site.Request("xn/guestbook_add.aspx", "Content=" + HttpUtility.UrlEncode(content) + "&CheckCode=" + typedCode + "&QQH=" + qqh);
            // null leaves no code in the session, which the page treats as an expired code.
            if (sessionCode != null) context.Session[Img.CheckCodeSessionKey] = sessionCode;
            Render(new xn_guestbook_add(), context);
            // The page removes the code on every attempt, accepted or not, so one code cannot be
            // used twice.
            Assert.Null(context.Session[Img.CheckCodeSessionKey]);
            // Messages travel URL-encoded in the redirect's query string, so the address is
            // decoded.
            return HttpUtility.UrlDecode(context.Response.RedirectLocation);
        }

        static string Last()
        {
            return Site.Sql("select com_Content||'|'||com_QQH||'|'||com_ArticleID||'|'||com_Floor from xn_Comment order by com_ID desc limit 1");
        }

        [Fact]
        public void MessageWithTheRightCodeIsStoredOnTheNextFloor()
        {
            Site.Run(() =>
            {
                // The next floor is one past the highest floor among guestbook entries (article
                // 0), or 1 when there are none.
                string floor = Site.Sql("select ifnull(max(com_Floor),0)+1 from xn_Comment where com_ArticleID=0");
                Assert.Equal("/xn/guestbook.aspx", Post("你好\r\n<世界>", "1234", "1234", "1"));
                // CRLF becomes <br />, the angle brackets are encoded, QQH 1 is kept, and the
                // article id is 0.
                Assert.Equal("你好<br />&lt;世界&gt;|1|0|" + floor, Last());
            });
        }

        [Fact]
        public void WrongOrExpiredCodeAndBadWordsAreRefused()
        {
            Site.Run(() =>
            {
                string before = Site.Sql("select count(*) from xn_Comment");
                Assert.Contains("c=验证码错误！", Post("你好", "9999", "1234"));
                Assert.Contains("c=验证码过期！", Post("你好", "1234", null));
                // The refusal lists each bad word the content contains.
                Assert.Contains("c=留言内容含有不良词汇[笨蛋,spam]！", Post("笨蛋发spam", "1234", "1234"));
                Assert.Equal(before, Site.Sql("select count(*) from xn_Comment"));
            });
        }

        [Fact]
        public void PrivateMessagesAndTheirRepliesAreMasked()
        {
            Site.Run(() =>
            {
                // One public and one private message, each with a reply, so both masks can be
                // seen.
                Site.Sql("insert into xn_Comment (com_Content,com_IP,com_QQH,com_HaveHF,com_HFContent) values ('公开留言','10.1.2.3',0,1,'公开回复'),('秘密留言','10.1.2.4',1,1,'秘密回复')");
                string page = Render(new xn_guestbook { AppRelativeVirtualPath = "~/xn/guestbook.aspx" }, Site.Request("xn/guestbook.aspx"));
                Assert.Contains("公开留言", page);
                Assert.Contains("公开回复", page);
                Assert.DoesNotContain("秘密", page);
                Assert.Contains("***悄悄话***仅管理员可见***", page);
                Assert.Contains("***回复隐藏***留言者可以通过预留联系方式查看***", page);
                // The last part of the address is replaced by * on the page.
                Assert.Contains("10.1.2.*", page);
                Assert.DoesNotContain("10.1.2.3", page);
            });
        }

        [Fact]
        public void IpLookupTakesTheNarrowestRangeOrSaysUnknown()
        {
            Site.Run(() =>
            {
                Assert.Equal("本机地址本地", Render(new xn_IP_GetIPAddress(), Site.Request("xn/IP/GetIPAddress.aspx", "IP=127.0.0.1")));
                Assert.Equal("局域网10.1 网段", Render(new xn_IP_GetIPAddress(), Site.Request("xn/IP/GetIPAddress.aspx", "IP=10.1.2.3")));
                Assert.Equal("未知IP", Render(new xn_IP_GetIPAddress(), Site.Request("xn/IP/GetIPAddress.aspx", "IP=8.8.8.8")));
            });
        }
    }
}
