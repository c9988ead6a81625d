/*
 * Returns an article's hit count as a JavaScript document.write statement and then adds one to the
 * stored count. A non-integer id skips the database and writes 0.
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

public class xn_admin_article_count : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("document.write(\"" + init() + "\");");
    }
    private string init()
    {
        string ArticleID = Request.QueryString["id"];
        string retStr = "0";
        if (TextSet.IsInteger(ArticleID))
        {
            SqlConnection ThisConn = new SqlConnection(CMS.Config.DB.ConnectionString);
            ThisConn.Open();
            SqlCommand ThisCmd = new SqlCommand("Select Top 1 Hits From [xn_Article] Where id=" + ArticleID, ThisConn);
            SqlDataReader ThisMyDataReader = ThisCmd.ExecuteReader();
            if (ThisMyDataReader.Read())
            {
                // The count is read before the update, so the caller sees the value without this
                // visit: Hits 41 is written as 41 and stored as 42.
                retStr = ThisMyDataReader["Hits"].ToString();
            }
            ThisMyDataReader.Close();
            ThisMyDataReader.Dispose();
            // The update runs even when no row was read, and then changes nothing.
            ThisCmd.CommandText = "Update [xn_Article] Set Hits=Hits+1 Where id=" + ArticleID;
            ThisCmd.ExecuteNonQuery();
            ThisCmd.Dispose();
            ThisConn.Close();
            ThisConn.Dispose(); 
        }
        return retStr;
    }
}
