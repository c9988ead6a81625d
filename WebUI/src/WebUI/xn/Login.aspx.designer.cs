namespace WebUI.xn
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txt_UserName;
        protected global::System.Web.UI.WebControls.TextBox txt_Password;
        protected global::System.Web.UI.WebControls.TextBox txt_CheckCode;
        protected global::System.Web.UI.WebControls.Button ibut_Login;
    }
}
