/*
 * Takes a guestbook message from the query string, checks it, and either saves it or shows an
 * error page. GetID checks the one-time captcha held in Session, normalises the QQ flag and
 * article ID, HTML-encodes the text while keeping line breaks, and rejects blocked words. It
 * leaves its results in fields, which AddComment then reads. AddComment opens the connection that
 * Get_Floor reuses to find the next floor number, inserts the row, and redirects.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CMS.Config;
using CMS.Business;
using CMS.Business.comm;
using rallarix.fun;

public class xn_guestbook_add : System.Web.UI.Page
{
	// 评论内容
	private string com_Content;
	// 评论IP
	private string com_IP;
	// 评论QQ号
	private string com_QQH;
	// 评论的新闻ID
	private string com_ArticleID;
	// 评论的楼层
	private string com_Floor;

	// 验证码
	private string CheckCode;

	// 提示内容
	private string info_Content;
	// 提示标题
	private string info_Title;

	// 数据库连接
	private SqlConnection conn;

	protected HtmlForm form1;

	protected void Page_Load(object sender, EventArgs e)
	{
		// 检测评论内容
		if (GetID() == 0)
		{
			// AddComment ends by redirecting, and the return keeps the error path from running.
			AddComment();
			return;
		}

		// 提示评论错误
		info_Title = "留言添加失败";
		// 跳转出错页面
		info_Content += "|javascript:history.back();|返回修改";
		// Appends a back-link segment to the message that GetID set in whichever branch failed.
		Info.GoToInfoPage(info_Title, info_Content);
	}

	// 检测评论
	// 0:评论正确，允许入库
	// 1:验证码错误
	// 2:评论中含有不良词汇
	// 3:验证码超时
	private int GetID()
	{
		// 获取评论内容
		com_Content = Request.QueryString["Content"];
		// 获取验证码
		CheckCode = Request.QueryString["CheckCode"];
		// 获取QQ号状态
		com_QQH = Request.QueryString["QQH"];
		// 获取评论ID
		com_ArticleID = Request.QueryString["ID"];

		// 判断Session值，是否过期
		if (Session[CMS.Config.Img.CheckCodeSessionKey] == null)
		{
			info_Content = "验证码过期！";
			// 退出评论
			return 3;
		}

		// 获取Session值
		string SessionCheckCode = Session[CMS.Config.Img.CheckCodeSessionKey].ToString();
		// 清空Session值
		Session.Remove(CMS.Config.Img.CheckCodeSessionKey);

		// 比较验证码是否错误
		if (CheckCode != SessionCheckCode)
		{
			// The session code was already removed above, so a wrong guess still uses it up and a
			// new code is needed.
			info_Content = "验证码错误！";
			// 退出评论
			return 1;
		}

		// 判断是否公开QQ号
		if (com_QQH != "1")
		{
			// Any other value, null included, is stored as "0" (not public).
			com_QQH = "0";
		}

		// 判断数值ID
		if (!TextSet.IsInteger(com_ArticleID))
		{
			// A missing or non-integer ID is saved under article 0.
			com_ArticleID = "0";
		}

		// 解决自动换行
		com_Content = XhtmlSet.ReplaceEnter(com_Content, "{*Enter*}");
		// Html编码
		com_Content = HttpUtility.HtmlEncode(com_Content);
		// 解决自动换行
		com_Content = com_Content.Replace("{*Enter*}", "<br />");

		// 防止加入不良词汇
		string BadWords = TextSet.IsHaveBadWordS(com_Content, CMS.Config.Web.GetCommentBadWordS());
		// Matching runs on the encoded text, after the <br /> substitution. An empty result means
		// no blocked word was found.
		if (BadWords != "")
		{
			info_Content = "留言内容含有不良词汇[" + BadWords + "]！";
			// 不添加评论
			return 2;
		}

		// 获取IP
		com_IP = Remote.GetClientIP();
		return 0;
	}

	// 添加评论
	private int AddComment()
	{
		// 添加语句
		string strSql = "insert into [xn_Comment] (com_Content, com_IP, com_QQH, com_ArticleID, com_Floor) " + "values (@com_Content, @com_IP, @com_QQH, @com_ArticleID, @com_Floor)";

		// 打开数据库连接
		conn = new SqlConnection(CMS.Config.DB.ConnectionString);
		// The connection must be open here because Get_Floor runs its query on it.
		conn.Open();

		// 获取楼层位置
		Get_Floor();

		// 声明Command对象
		SqlCommand cmd = new SqlCommand(strSql, conn);
		cmd.Parameters.AddWithValue("@com_Content", com_Content);
		cmd.Parameters.AddWithValue("@com_IP", com_IP);
		cmd.Parameters.AddWithValue("@com_QQH", com_QQH);
		cmd.Parameters.AddWithValue("@com_ArticleID", com_ArticleID);
		// com_Floor was set by Get_Floor above.
		cmd.Parameters.AddWithValue("@com_Floor", com_Floor);

		// 执行操作
		cmd.ExecuteNonQuery();
		// 释放对象
		cmd.Dispose();

		conn.Close();
		conn.Dispose();

		Response.Redirect("guestbook.aspx");
		return 0;
	}

	// 获取楼层
	private string Get_Floor()
	{
		// 查询语句 
		string strSql = "select top 1 com_Floor from [xn_Comment] where com_ArticleID=@com_ArticleID order by com_Floor desc";

		// 声明Command对象
		SqlCommand cmd = new SqlCommand(strSql, conn);
		cmd.Parameters.AddWithValue("@com_ArticleID", com_ArticleID);
		// 声明DataReader对象
		SqlDataReader odrNews = cmd.ExecuteReader();

		// 读取数据
		if (odrNews.Read())
		{
			// 获取楼数
			com_Floor = (Convert.ToInt32(odrNews["com_Floor"]) + 1).ToString();
		}
		else
		{
			// The first message for an article gets floor 1. If the highest floor is 4, the new
			// one is 5.
			com_Floor = "1";
		}

		// 关闭数据流
		odrNews.Close();
		// 释放资源
		odrNews.Dispose();
		cmd.Dispose();

		// The value is also kept in com_Floor, which is what AddComment uses.
		return com_Floor;
	}
}
