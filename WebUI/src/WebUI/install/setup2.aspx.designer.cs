namespace WebUI.install
{
    public partial class setup2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lab_Title;
        protected global::System.Web.UI.WebControls.DropDownList ddl_Version;
        protected global::System.Web.UI.WebControls.TextBox txt_DbServer;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.TextBox txt_DbName;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txt_DbUser;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txt_DbKey;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Button but_Previous;
        protected global::System.Web.UI.WebControls.Button but_Next;
    }
}
