/*
 * Test page whose button builds a URL-encoded form body shaped like a remote ASP.NET login
 * postback. It hands that body to Remote.GetHtmlCodeWithLogin along with a target page URL, a
 * marker string, the login URLs and a charset. TextBox1 then shows the returned HTML or a failure
 * message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using rallarix.fun;
namespace WebUI._Test
{
    public partial class _loginCaiHao : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string postData = "";
            // Each value is URL-encoded and appended as name=value, with & between pairs; the
            // event target, event argument and view-state fields are the hidden fields an ASP.NET
            // postback sends along with the visible inputs.
            postData =  "tbUserName=" + HttpUtility.UrlEncode("_demo_user");
            postData = postData + "&tbPassword=" + HttpUtility.UrlEncode("PASSWORD_PLACEHOLDER");
            postData = postData + "&btLogin=" + HttpUtility.UrlEncode("登录");
            postData = postData + "&__EVENTTARGET=" + HttpUtility.UrlEncode("");
            postData = postData + "&__EVENTARGUMENT=" + HttpUtility.UrlEncode("");
            postData = postData + "&__VIEWSTATE=" + HttpUtility.UrlEncode("/wEPDwULLTE2MDU2ODA0OTYPZBYCAgMPZBYCAgEPZBYCAgEPZBYEAgEPZBYEAgMPDxYCHgdWaXNpYmxlaGRkAgQPDxYCHwBoZGQCAw8WAh4FY2xhc3MFB2N1cnJlbnRkGAEFHl9fQ29udHJvbHNSZXF1aXJlUG9zdEJhY2tLZXlfXxYBBQpjYlJlbWVtYmVyZSdfzZnCBry9Sxn6SSO8s9wVeLQ=");

            string TestHtmlCode = Remote.GetHtmlCodeWithLogin("http://www.caihao.com/jobd-06061319234600214805.html", "<dt>联系人：", "http://www.caihao.com/login.aspx", "http://www.caihao.com/login.aspx", postData, "utf-8");
            // An empty result is the only case reported as a login failure; any other text is
            // shown unchanged.
            if (TestHtmlCode == "")
            {
                TextBox1.Text = "登陆失败";
                return; 
            }            
            TextBox1.Text = TestHtmlCode;

            
        }
    }
}
