/*
 * Holds two admin pages that regenerate output on a button click. create_one walks every row of
 * xn_One, loads each row's template file and hands it to the single-page builder, collecting one
 * link per row. create_BeyondSortData asks SortSet for a text dump of sort data over a connection
 * and saves it under ~/xn.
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
    public class create_one : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected Button but_Begin;
        protected Literal JinDu;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region   =================== 生成页面
        protected void but_Begin_Click(object sender, EventArgs e)
        {
            string charset = CMS.Config.Web.GetCharset();
            string dbstr = CMS.Config.DB.ConnectionString;
            string ID;
            string templet;
            string caption;
            string url="";
            string links = "";
            string html;
            CMS.Business.xn.create.one obj = new CMS.Business.xn.create.one();
            SqlConnection ThisConn = new SqlConnection(dbstr);
            // A second connection is kept for obj.Do because ThisConn stays busy with the open
            // reader for the whole loop.
            SqlConnection ThisConn2 = new SqlConnection(dbstr);
            ThisConn.Open();
            ThisConn2.Open();
            SqlCommand ThisCmd = new SqlCommand("select id, Caption, HtmlUrl, OneTemplet from [xn_One]", ThisConn);
            SqlDataReader ThisMyDataReader = ThisCmd.ExecuteReader();
            while (ThisMyDataReader.Read())
            {
                ID = ThisMyDataReader["ID"].ToString();
                templet = ThisMyDataReader["OneTemplet"].ToString();
                caption = ThisMyDataReader["Caption"].ToString();
                url = ThisMyDataReader["HtmlUrl"].ToString();
                // OneTemplet holds the template path passed straight to FileSet.GetTextFile, which
                // reads it with the site charset.
                html = FileSet.GetTextFile(templet, charset);
                obj.Do(ID, html, ref ThisConn2, this.Page);
                // Links build up across rows; with no rows JinDu is set to an empty string.
                links += "<a href=\"" + ResolveUrl(url) + "\" target=\"_blank\">成功生成[" + caption + "]</a><br />";
            }
            ThisConn.Close();
            ThisConn.Dispose();
            ThisConn2.Close();
            ThisConn2.Dispose();
            this.JinDu.Text = links;
        }
        #endregion
    }
    public class create_BeyondSortData : System.Web.UI.Page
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
            string BeyondSortData = "";
            SqlConnection ThisConn = new SqlConnection(CMS.Config.DB.ConnectionString);
            ThisConn.Open();
            BeyondSortData = CMS.Business.comm.SortSet.GetBeyondSortData(ref ThisConn);
            ThisConn.Close();
            ThisConn.Dispose();
            // The file is written as UTF-8 whatever the configured site charset is.
            FileSet.WriteTextFile("~/xn/_BeyondSortData.txt", BeyondSortData, "utf-8");


            // This relative link reaches the written file only while the page is served from a
            // folder one level below ~/xn.
            JinDu.Text = "<a href=\"../_BeyondSortData.txt\" target=\"_blank\">成功 生成远程分类数据</a>";
        }
    }

}
