/*
 * Sets ImgNews to 0 on every xn_Article row whose PicUrl is empty when but_Begin is clicked.
 * but_Begin_Click reads all ids in ascending order, stores each matching id in the ArticleID field
 * and calls SetImgNews0. SetImgNews0 updates that row on a second connection, since the open
 * reader keeps the first one busy. lab_Count then shows how many rows matched.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using rallarix.fun;
using CMS.Config;

namespace WebUI.xn.admin
{
    public partial class del_NoPicurl : System.Web.UI.Page
    {
        private SqlConnection conn;
        private SqlCommand comm;
        private SqlDataReader dr;
        private string sql;
        /// <summary>
        /// Id of the current row, set in the read loop; SetImgNews0 takes no argument and reads
        /// this field, so it must be set before each call.
        /// </summary>
        private string ArticleID;
        private int Count;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void but_Begin_Click(object sender, EventArgs e)
        {
            Count = 0;
            conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            sql = "select id, PicUrl from [xn_Article] order by id asc";
            comm = new SqlCommand(sql, conn);
            dr = comm.ExecuteReader();
            while (dr.Read())
            {
                ArticleID = dr["id"].ToString();
                string strPicurl = dr["PicUrl"].ToString();

                // A NULL PicUrl also lands here, since DBNull converts to an empty string; Count
                // counts every match because SetImgNews0 always returns true.
                if (strPicurl == "" || strPicurl == null)
                {
                    this.SetImgNews0();
                    Count++;
                }
            }
            dr.Close();
            dr.Dispose();
            comm.Dispose();
            conn.Close();
            conn.Dispose();
            lab_Count.Text = "成功更新" + Convert.ToString(Count) + "条记录";
        }

        private bool SetImgNews0()
        {
            bool IsOK = true;

            SqlConnection newconn = new SqlConnection(DB.ConnectionString);
            newconn.Open();

            sql = "update [xn_Article] set ImgNews=0 where id=@id";
            SqlCommand mycomm = new SqlCommand(sql, newconn);
            mycomm.Parameters.AddWithValue("@id", ArticleID);
            mycomm.ExecuteNonQuery();
            mycomm.Dispose();

            newconn.Close();
            newconn.Dispose();
            return IsOK;
        }
    }
}
