namespace WebUI._Test
{
    public partial class _loginCaiHao
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
