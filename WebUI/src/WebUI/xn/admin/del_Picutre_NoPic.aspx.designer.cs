namespace WebUI.xn.admin
{
    public partial class del_Picutre_NoPic
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lab_PageTitle;
        protected global::System.Web.UI.WebControls.ListBox lb_SortID;
        protected global::System.Web.UI.WebControls.CheckBox chk_WithSon;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txt_DelBadSize;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Button but_Begin;
        protected global::System.Web.UI.WebControls.Label lab_OK;
    }
}
