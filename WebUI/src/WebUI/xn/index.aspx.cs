/*
 * Sends visitors whose user ID reads "0" to login.aspx; anyone else gets a page title made from
 * the configured site name plus a fixed admin suffix.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebUI.xn
{
    using CMS.Business.comm;

    public class index : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (CMS.Business.comm.UserID.GetUserID() == "0")//用户没有登录
            {
                // Redirect with one argument ends the response, so the title line never runs for a
                // logged-out visitor.
                Response.Redirect("login.aspx");
            }

            this.Page.Title = CMS.Config.Web.GetWebName() + "-后台管理";
        }
    }
}
