using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CMS.Business.comm;
using CMS.Config;
using rallarix.fun;

public class xn_guestbook_del : System.Web.UI.Page
{
	private string com_ArticleID;
	private string NowPage;
	private string com_ID;

	private SqlConnection conn;

	/// <summary>
	/// Marks the comment as deleted and returns to the list
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected void Page_Load(object sender, EventArgs e)
	{
		//go to the login page when the user is not logged in
		if (UserID.GetUserID() == "0")
		{
			this.Response.Redirect("login.aspx");
		}

		//get the page number and the comment ID
		GetID();

		//open the database
		conn = new SqlConnection(DB.ConnectionString);
		conn.Open();

		//mark the comment as deleted
		SqlCommand comm = new SqlCommand("update [xn_Comment] set com_IsDel=1 where com_ID=@com_ID", conn);
		comm.Parameters.AddWithValue("@com_ID", com_ID);
		comm.ExecuteNonQuery();
		comm.Dispose();

		//close the database
		conn.Close();
		conn.Dispose();

		//back to the list page
		Response.Redirect("guestbook_admin.aspx?p=" + NowPage);
	}

	private void GetID()
	{
		com_ArticleID="0";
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
		return;
	}
}
