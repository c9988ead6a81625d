namespace WebUI.xn.create
{
    public partial class create_hot
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lab_PageTitle;

        protected global::System.Web.UI.WebControls.Button but_Begin;

        protected global::System.Web.UI.WebControls.Literal JinDu;
    }
}
