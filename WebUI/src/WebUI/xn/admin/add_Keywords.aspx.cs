/*
 * Fills the Keywords column of xn_Article from each article's title when but_Begin is clicked.
 * but_Begin_Click streams ID and Title rows through a SqlDataReader and hands each decoded title
 * to TextSet.GetKeywordsFromString. It then writes the result through AddKeywords, which opens its
 * own connection because the reader still keeps the first one busy. lab_Count shows how many rows
 * were updated.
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
    public partial class add_Keywords : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void but_Begin_Click(object sender, EventArgs e)
        {
            long Count = 0;
            // By default only articles with NULL or empty Keywords are picked, newest ID first;
            // checking CheckBox1 takes every article and overwrites existing keywords.
            string sql = "select ID, Title from [xn_Article] where Keywords is NULL or Keywords='' order by ID desc";
            if (CheckBox1.Checked)//选中则无条件执行
            {
                sql = "select ID, Title from [xn_Article] order by ID desc";
            }

            string strID, strTitle;
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            SqlCommand myCommand = new SqlCommand(sql, conn);
            SqlDataReader rd = myCommand.ExecuteReader();
            while (rd.Read())
            {
                strID = rd["id"].ToString();
                strTitle = System.Web.HttpUtility.HtmlDecode(rd["Title"].ToString());
                // Count rises only when AddKeywords reports a changed row, so titles that yield no
                // keywords are not counted.
                if (AddKeywords(strID, TextSet.GetKeywordsFromString(strTitle, Web.WebKeywordsArr)))
                {
                    Count++;
                }
            }
            rd.Close();
            rd.Dispose();
            myCommand.Dispose();
            conn.Close();
            conn.Dispose();
            lab_Count.Text = "成功更新" + Convert.ToString(Count) + "条记录";
        }

        private bool AddKeywords(string ID, string Keywords)
        {
            bool IsOK = false;
            // An empty or null keyword string returns false without any database call, so this
            // method never writes an empty value.
            if (string.IsNullOrEmpty(Keywords))
            {
                return IsOK;
            }
            string sql = "update [xn_Article] set Keywords=@Keywords where ID=@ID";
            
            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            SqlCommand myCommand = new SqlCommand(sql, conn);
            myCommand.Parameters.AddWithValue("@Keywords", Keywords);
            myCommand.Parameters.AddWithValue("@ID", ID);
            // True only if the update hit at least one row; an ID that no longer exists gives 0
            // and false.
            if (myCommand.ExecuteNonQuery() > 0)
            {
                IsOK = true;
            }
            myCommand.Dispose();

            conn.Close();
            conn.Dispose();
            return IsOK;
        }
    }
}
