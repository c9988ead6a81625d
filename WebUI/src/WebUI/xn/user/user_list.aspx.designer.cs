namespace WebUI.xn.user
{
    public partial class user_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lab_PageTitle;
        protected global::System.Web.UI.WebControls.TextBox txt_UserName;
        protected global::System.Web.UI.WebControls.Button but_Find;
        protected global::System.Web.UI.WebControls.Button but_AddUser;
        protected global::System.Web.UI.WebControls.Literal lit_UserList;
        protected global::System.Web.UI.WebControls.TextBox txt_ThisUrl;
        protected global::System.Web.UI.WebControls.Button but_DEL;
    }
}
