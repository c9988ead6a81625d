namespace WebUI.xn.collect
{
    public partial class collect_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lab_PageTitle;

        protected global::System.Web.UI.WebControls.Literal Lit_ItemList;

        protected global::System.Web.UI.WebControls.TextBox txt_ThisUrl;

        protected global::System.Web.UI.WebControls.Button but_DEL;
    }
}
