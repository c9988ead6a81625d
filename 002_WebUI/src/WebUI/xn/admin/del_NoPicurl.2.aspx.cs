using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace WebUI.xn.admin
{
    public class del_NoPicurl : System.Web.UI.Page
    {
        SqlConnection conn;
        SqlCommand comm;
        SqlDataReader dr;
        string sql;
        string ArticleID;
        int Count;

        protected HtmlForm form1;
        protected Button but_Begin;
        protected Label lab_Count;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void but_Begin_Click(object sender, EventArgs e)
        {
            Count = 0;
                conn = new SqlConnection(CMS.Config.DB.ConnectionString);
                conn.Open();

                sql = "select id, PicUrl from [xn_Article] order by id asc";
                comm = new SqlCommand(sql, conn);

                dr = comm.ExecuteReader();
                while (dr.Read())
                {
                    ArticleID = dr["id"].ToString();
                    string PicUrl = dr["PicUrl"].ToString();

                    if (PicUrl == "" || PicUrl==null)
                    {
                        SetImgNews0();
                        Count++;
                    }
                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                conn.Close();
                conn.Dispose();

                lab_Count.Text = "成功更新" + Count.ToString() + "条记录";
        }

        bool SetImgNews0()//将数据里的ImgNews设置为0
        {
            bool isOk = true;

            SqlConnection conn1 = new SqlConnection(CMS.Config.DB.ConnectionString);
            conn1.Open();


            sql = "update [xn_Article] set ImgNews=0 where id=@id";
            SqlCommand Comm1 = new SqlCommand(sql, conn1);
            Comm1.Parameters.AddWithValue("@id", ArticleID);
            Comm1.ExecuteNonQuery();

            Comm1.Dispose();
            conn1.Close();
            conn1.Dispose();

            return isOk;
        }
    }
}
