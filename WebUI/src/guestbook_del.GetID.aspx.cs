/*
 * Reads the page number p and the comment ID com_ID from the query string, falling back to 1 and 0
 * when they are not integers, and resets com_ArticleID to "0".
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CMS.Business.comm;
using CMS.Config;
using rallarix.fun;

public partial class xn_guestbook_del : System.Web.UI.Page
{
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
