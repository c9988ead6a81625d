/*
 * Logs the user out by clearing the session, removing the cookie named by the user-ID session key,
 * and redirecting one level up.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public class xn_LoginOut : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session.Clear();
        rallarix.fun.CookiesSet.RemoveByKey(CMS.Config.Web.GetUserIDSessionKey());
        Response.Redirect("../");
    }
}
