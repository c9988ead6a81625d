public partial class xn_comment_admin
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Label lab_PageTitle;
    protected global::System.Web.UI.WebControls.Literal lit_CommentList;
    protected global::System.Web.UI.WebControls.Literal lit_Pagination;
}
