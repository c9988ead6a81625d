using Outdosoft.fun;
using CMS.Config;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class xn_LoginOut : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session.Clear();
        CookiesSet.RemoveByKey(Web.GetUserIDSessionKey());
        Response.Redirect("../");
    }
}
