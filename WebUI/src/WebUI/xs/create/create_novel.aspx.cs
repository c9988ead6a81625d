/*
 * Button handler loads the novel basic-info template and, if it has text, opens a database
 * connection, passes the template, connection and page to NovelBasic.Do with the code "15", then
 * closes the connection and reports completion on the page.
 */
namespace WebUI.xs.create
{
    using CMS.Business.comm;
    using Novel;
    using Novel.Business.xs.create;
    using rallarix.fun;
    using System;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class create_novel : Page
    {
        private SqlConnection conn;
        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected TextBox txt_Min;
        protected TextBox txt_Max;
        protected Button but_Begin;
        protected Label lab_OK;

        protected void but_Begin_Click(object sender, EventArgs e)
        {
            NovelBasic basic = new NovelBasic();
            string templet = FileSet.GetTextFile(Config.TempletNovelBasic, Config.Charset);
            // A null or empty template ends the click with an alert, so Do is not called and no
            // connection is opened.
            if (string.IsNullOrEmpty(templet))
            {
                Info.Alert("读取小说基本信息模板失败", this.Page);
            }
            else
            {
                this.conn = new SqlConnection(Config.ConnectionString);
                this.conn.Open();
                // The connection is passed already open and by reference, and it is closed and
                // disposed only after Do returns.
                basic.Do("15", templet, ref this.conn, this.Page);
                this.conn.Close();
                this.conn.Dispose();
                this.lab_OK.Text = "生成完毕";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
