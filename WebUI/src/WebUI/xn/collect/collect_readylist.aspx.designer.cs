namespace WebUI.xn.collect
{
    public partial class collect_readylist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lab_PageTitle;

        protected global::System.Web.UI.WebControls.Literal Lit_ItemList;
    }
}
