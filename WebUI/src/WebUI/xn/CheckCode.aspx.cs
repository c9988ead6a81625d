/*
 * Each time the page loads, it passes the value 4 to bu_CheckCode.Draw to produce its output.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CMS.Business.xn;
namespace WebUI.xn
{
    public partial class CheckCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            bu_CheckCode.Draw(4);
        }
    }
}
