/*
 * Test page that fetches a page through a login-aware remote helper and shows the returned HTML,
 * or a failure message when the helper returns an empty string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Novel.Collection;

namespace WebUI.xs
{
    public partial class _Test : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string Poststr = "username=demo_user&password=YOUR_PASSWORD&usertype=person";
            string html = rallarix.fun.Remote.GetHtmlCodeWithLogin("http://www.xuzhoujob.com/Company/Info/Com_Job.asp?Comid-VR8e5ph1agxq2247-Param-15332.html", "联&nbsp; 系&nbsp; 人："
                , "http://www.xuzhoujob.com/person/login.asp", "http://www.xuzhoujob.com/Public/login.asp", Poststr, "gb2312");
            // An empty result counts as a failed login, so the message is shown instead of the
            // HTML and the method returns early.
            if (html == "")
            {
                TextBox1.Text = "登陆失败";
                return;
            }
            TextBox1.Text = html;
        }
    }
}
