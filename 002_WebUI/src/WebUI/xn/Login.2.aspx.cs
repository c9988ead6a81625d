using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CMS.Business.comm;
using CMS.Business.xn;
using System.Web.Configuration;
using Outdosoft.fun;

namespace WebUI.xn
{
    public class Login : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TextBox txt_UserName;
        protected TextBox txt_Password;
        protected TextBox txt_CheckCode;
        protected Button ibut_Login;
        private bu_Login bu_Login;
        
        public Login()
        {
            this.bu_Login = new CMS.Business.xn.bu_Login();
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Page.Title = this.bu_Login.GetTitle();
        }
        
        protected void ibut_Login_Click(object sender, EventArgs e)
        {
            string Info = this.bu_Login.CheckUserLogin(txt_UserName.Text, txt_Password.Text, txt_CheckCode.Text);
            if ((Info=="0"))
            {
                Response.Redirect("index.aspx");
            }
            else
            {
                CMS.Business.comm.Info.Alert(Info, this.Page);
            }
        }
    }
}
