namespace WebUI.xn.admin
{
    public partial class del_NoPicurl
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button but_Begin;
        protected global::System.Web.UI.WebControls.Label lab_Count;
    }
}
