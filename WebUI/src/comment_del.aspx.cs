/*
 * Hides one comment by setting its com_IsDel flag to 1, and then returns to comment_admin.aspx on
 * the same page and article filter. Visitors with user ID "0" are sent to login.aspx first. GetID
 * reads the three query values, replacing each one that is not an integer string with a default.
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

public class xn_comment_del : System.Web.UI.Page
{
    private string com_ArticleID;
    private string NowPage;
    private string com_ID;
    private SqlConnection conn;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (CMS.Business.comm.UserID.GetUserID() == "0")
        {
            Response.Redirect("login.aspx");
        }
        GetID();
        conn = new SqlConnection(CMS.Config.DB.ConnectionString);
        conn.Open();
        // com_ID reaches this SQL text only after GetID has checked it is an integer string or
        // replaced it with "0"; comment_admin lists only rows with com_IsDel=0, so the comment
        // drops out of that list.
        SqlCommand ThisCmd = new SqlCommand("update [xn_Comment] set com_IsDel=1 where com_ID=" + com_ID, conn);
        ThisCmd.ExecuteNonQuery();
        ThisCmd.Dispose();
        conn.Close();
        conn.Dispose();
        Response.Redirect("comment_admin.aspx?p=" + NowPage + "&ID=" + com_ArticleID);
    }
    /// <summary>
    /// 获得文章ID
    /// </summary>
    private void GetID()
    {
        com_ArticleID = Request.QueryString["ID"];
        // Defaults are "0" for the article and comment ids and "1" for the page, e.g. a missing p
        // becomes "1".
        if (!TextSet.IsInteger(com_ArticleID))
        {
            com_ArticleID = "0";
        }
        NowPage = Request.QueryString["p"];
        if (!TextSet.IsInteger(NowPage))
        {
            NowPage = "1";
        }
        com_ID = Request.QueryString["com_ID"];
        if (!TextSet.IsInteger(com_ID))
        {
            com_ID = "0";
        }
    }
}
