namespace WebUI.xn.admin
{
    using CMS.Config;
    using System;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class del_RepeatTitle : Page
    {
        private string ArticleID;
        private int Count;
        private SqlCommand comm;
        private SqlConnection conn;
        private SqlDataReader dr;
        private bool IsNotOnlySameSort;
        private string sql;
        private string SortID;
        private string Title;
        protected HtmlForm form1;
        protected Button but_Begin;
        protected Label lab_Count;

        protected void but_Begin_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(base.Request.QueryString["s"]))
            {
                this.IsNotOnlySameSort = false;
            }
            else
            {
                this.IsNotOnlySameSort = true;
            }
            this.Count = 0;
            this.conn = new SqlConnection(DB.ConnectionString);
            this.conn.Open();
            this.sql = "select id, SortID, Title from [xn_Article] order by id asc";
            this.comm = new SqlCommand(this.sql, this.conn);
            this.dr = this.comm.ExecuteReader();
            while (this.dr.Read())
            {
                this.ArticleID = this.dr["id"].ToString();
                this.Title = this.dr["Title"].ToString();
                this.SortID = this.dr["SortID"].ToString();
                if (!this.IsFirstTitle())
                {
                    this.DelArticle();
                    this.Count++;
                }
            }
            this.dr.Close();
            this.dr.Dispose();
            this.comm.Dispose();
            this.conn.Close();
            this.conn.Dispose();
            this.lab_Count.Text = "成功删除" + this.Count.ToString() + "条记录";
        }

        private bool IsFirstTitle()
        {
            bool flag = true;
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            if (this.IsNotOnlySameSort)
            {
                this.sql = "select top 1 id from [xn_Article] where Title=@Title and id>" + this.ArticleID;
            }
            else
            {
                this.sql = "select top 1 id from [xn_Article] where SortID=" + this.SortID + " and Title=@Title and id>" + this.ArticleID;
            }
            SqlCommand command = new SqlCommand(this.sql, conn);
            command.Parameters.AddWithValue("@Title", this.Title);
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                flag = false;
            }
            reader.Close();
            reader.Dispose();
            command.Dispose();
            conn.Close();
            conn.Dispose();
            return flag;
        }

        private bool DelArticle()
        {
            bool flag = true;
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            this.sql = "delete [xn_Article] where id=" + this.ArticleID;
            SqlCommand command = new SqlCommand(this.sql, conn);
            command.ExecuteNonQuery();
            command.Dispose();
            conn.Close();
            conn.Dispose();
            return flag;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
