/*
 * Deletes articles whose title repeats in an article with a larger id, so that of each group only
 * the highest id stays. The Begin button walks every article in ascending id order. For each row,
 * IsFirstTitle checks on a second connection whether a larger id has the same title, and also the
 * same SortID unless the query string has a non-empty s; if one does, DelArticle removes the
 * current row. The current row's id, title and category reach both helpers through fields, so they
 * must be set before each call.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebUI.xn.admin
{
    public partial class del_RepeatTitle : System.Web.UI.Page
    {
        System.Data.SqlClient.SqlConnection conn;
        System.Data.SqlClient.SqlCommand comm;
        System.Data.SqlClient.SqlDataReader dr;
        string sql;
        string SortID;
        string ArticleID;
        string Title;
        int Count;
        /// <summary>
        /// True when the query string s is non-empty; duplicates are then matched across all
        /// categories.
        /// </summary>
        bool IsNotOnlySameSort;//不局限于相同的栏目


        protected void Page_Load(object sender, EventArgs e)
        {
        }



        protected void but_Begin_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(Request.QueryString["s"]))
            {
                IsNotOnlySameSort = false;

            }
            else {
                IsNotOnlySameSort = true;
            }


            Count = 0;
            conn = new System.Data.SqlClient.SqlConnection(CMS.Config.DB.ConnectionString);
            conn.Open();
            sql = "select id, SortID, Title from [xn_Article] order by id asc";
            comm = new System.Data.SqlClient.SqlCommand(sql, conn);
            // The reader stays open while the helpers run, which is why each check and each delete
            // opens its own connection.
            dr = comm.ExecuteReader();
            while (dr.Read())
            {
                ArticleID = dr["id"].ToString();
                Title = dr["Title"].ToString();
                SortID = dr["SortID"].ToString();
                // Example: three articles with the same title and ids 4, 9 and 12. Ids 4 and 9
                // each find a larger id and are deleted, 12 finds none and stays, and Count ends
                // at 2.
                if (!IsFirstTitle())
                {
                    DelArticle();
                    Count++;
                }
            }

            dr.Close();
            dr.Dispose();
            comm.Dispose();
            conn.Close();
            conn.Dispose();

            lab_Count.Text = "成功删除" + Count.ToString() + "条记录";
        }


        //获取是否为第一个记录
        private bool IsFirstTitle()
        {
            bool dr_bool = true;
            System.Data.SqlClient.SqlConnection my_conn = new System.Data.SqlClient.SqlConnection(CMS.Config.DB.ConnectionString);
            my_conn.Open();
            if (IsNotOnlySameSort)
            {
                // sql is a shared field that this method and DelArticle overwrite; the outer
                // reader's command was built from it earlier and is not affected.
                sql = "select top 1 id from [xn_Article] where Title=@Title and id>@id";

            }
            else {
                sql = "select top 1 id from [xn_Article] where SortID=@SortID and Title=@Title and id>@id";
            }


            System.Data.SqlClient.SqlCommand my_comm = new System.Data.SqlClient.SqlCommand(sql, my_conn);
            my_comm.Parameters.AddWithValue("@Title", Title);
            my_comm.Parameters.AddWithValue("@id", ArticleID);
            if (!IsNotOnlySameSort)
            {
                my_comm.Parameters.AddWithValue("@SortID", SortID);
            }
            System.Data.SqlClient.SqlDataReader my_dr = my_comm.ExecuteReader();
            if (my_dr.Read())
            {
                dr_bool = false;

            }
            my_dr.Close();
            my_dr.Dispose();
            my_comm.Dispose();
            my_conn.Close();
            my_conn.Dispose();
            return dr_bool;
        }

        //删除文章
        private bool DelArticle()
        {
            System.Data.SqlClient.SqlConnection my_conn = new System.Data.SqlClient.SqlConnection(CMS.Config.DB.ConnectionString);
            my_conn.Open();
            sql = "delete [xn_Article] where id=@id";
            System.Data.SqlClient.SqlCommand my_comm = new System.Data.SqlClient.SqlCommand(sql, my_conn);
            my_comm.Parameters.AddWithValue("@id", ArticleID);
            my_comm.ExecuteNonQuery();
            my_comm.Dispose();
            my_conn.Close();
            my_conn.Dispose();
            return true;
        }



    }
}
