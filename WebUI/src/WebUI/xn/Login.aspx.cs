/*
 * Login page backed by a bu_Login instance created with each page object. Page_Load disables
 * response caching and takes the title from that instance. The login button passes the user name,
 * password and check code to CheckUserLogin, redirects to index.aspx on "0", and otherwise shows
 * the returned text as an alert.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CMS.Business.comm;
using CMS.Business.xn;

namespace WebUI.xn
{
    public partial class Login : System.Web.UI.Page
    {
        private bu_Login bu_Login;
        public Login()
        {
            bu_Login = new bu_Login();
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            this.Page.Title = bu_Login.GetTitle();
        }

        protected void ibut_Login_Click(object sender, EventArgs e)
        {

            string rtn = bu_Login.CheckUserLogin(txt_UserName.Text, txt_Password.Text, txt_CheckCode.Text);
            if (rtn == "0")
            {
                Response.Redirect("index.aspx");
            }
            else
            {
                Info.Alert(rtn, this.Page); return;
            }
        }


    }
}
