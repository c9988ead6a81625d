namespace WebUI.xs.create
{
    public partial class create_sort
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lab_PageTitle;
        protected global::System.Web.UI.WebControls.ListBox lb_SortID;
        protected global::System.Web.UI.WebControls.Button but_Begin;
        protected global::System.Web.UI.WebControls.Label lab_OK;
    }
}
