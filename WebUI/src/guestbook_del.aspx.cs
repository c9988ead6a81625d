/*
 * Marks one comment as deleted by setting com_IsDel, keeping the row, then returns to the
 * guestbook admin list at the page number in NowPage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using CMS.Business.comm;
using rallarix.fun;
using CMS.Config;

public partial class xn_guestbook_del : System.Web.UI.Page
{
    private string com_ArticleID, NowPage;
    private string com_ID;
    private SqlConnection conn;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (UserID.GetUserID() == "0")
        {
            // Response.Redirect ends the response here, so a user who is not logged in never
            // reaches the update.
            Response.Redirect("login.aspx");
        }
        // GetID is called before the update, which reads com_ID, and before the redirect, which
        // reads NowPage.
        this.GetID();
        conn = new SqlConnection(DB.ConnectionString);
        conn.Open();

        SqlCommand myCommand = new SqlCommand("update [xn_Comment] set com_IsDel=1 where com_ID=@com_ID", conn);
        myCommand.Parameters.AddWithValue("@com_ID", com_ID);
        myCommand.ExecuteNonQuery();
        myCommand.Dispose();

        conn.Close();
        conn.Dispose();
        Response.Redirect("guestbook_admin.aspx?p=" + NowPage);
    }
}
