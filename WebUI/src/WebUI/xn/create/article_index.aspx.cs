/*
 * Builds the site's home page on a button click. It reads index.html from the configured template
 * folder in the configured charset and passes that text, an open connection and this page to the
 * index builder's Do. It then shows a link to ~/index.html.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using rallarix.fun;

namespace WebUI.xn.create
{
    public class create_index : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected Button but_Begin;
        protected Literal JinDu;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void but_Begin_Click(object sender, EventArgs e)
        {
            string charset = CMS.Config.Web.GetCharset();
            string TempletPath = CMS.Config.Img.TempletPath;
            string TempletFile = TempletPath + "/index.html";
            string TempletContent = FileSet.GetTextFile(TempletFile, charset);
            CMS.Business.xn.create.index obj = new CMS.Business.xn.create.index();
            // This method opens and closes the connection around the single Do call, so the
            // connection's lifetime is owned here.
            SqlConnection ThisConn = new SqlConnection(CMS.Config.DB.ConnectionString);
            ThisConn.Open();
            obj.Do(TempletContent, ref ThisConn, this.Page);
            ThisConn.Close();
            ThisConn.Dispose();
            JinDu.Text = "<a href=\"" + ResolveUrl("~/index.html") + "\" target=\"_blank\">成功生成首页</a>";
        }
    }

}
