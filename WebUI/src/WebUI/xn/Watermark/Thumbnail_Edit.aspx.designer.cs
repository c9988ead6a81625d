namespace WebUI.xn.Watermark
{
    public partial class Thumbnail_Edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lab_PageTitle;
        protected global::System.Web.UI.WebControls.Label Label15;
        protected global::System.Web.UI.WebControls.TextBox txt_Width;
        protected global::System.Web.UI.WebControls.Label Label12;
        protected global::System.Web.UI.WebControls.TextBox txt_Height;
        protected global::System.Web.UI.WebControls.Label Label14;
        protected global::System.Web.UI.WebControls.RadioButton rad_Type0;
        protected global::System.Web.UI.WebControls.RadioButton rad_Type1;
        protected global::System.Web.UI.WebControls.RadioButton rad_Type2;
        protected global::System.Web.UI.WebControls.RadioButton rad_Type3;
        protected global::System.Web.UI.WebControls.RadioButton rad_Type4;
        protected global::System.Web.UI.WebControls.Button but_Save;
    }
}
