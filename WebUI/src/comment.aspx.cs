/*
 * Renders the public comment page for one article by filling the comment.html template and writing
 * it directly to the response. init reads the article id and page number, then opens one
 * connection that GetArticleInfo and GetCommentList share. Placeholders are replaced in order.
 * GetCommentList must run before the title and pagination replacements, because it sets Pagination
 * and may clamp NowPage.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using rallarix.fun;
using CMS.Config;
using CMS.Business.comm;

/// <summary>
/// 留言
/// </summary>
public class xn_comment : System.Web.UI.Page {
	
	private string Templet;
	
	private string com_ArticleID;
	
	private string NowPage;
	
	private SqlConnection conn;
	
	private string Pagination;
	
	private string ArticleTitle;
	
	private string ArticleTitleWithLink;
	
	

	protected void Page_Load(object sender, System.EventArgs e) {
		init();
		Response.Write(this.Templet);
	}
	#region//页面公共代码
	private void GetID() {
		// Non-integer values fall back to page "1" and article "0".
		this.com_ArticleID = Request.QueryString["ID"];
		this.NowPage = Request.QueryString["p"];
		if( !TextSet.IsInteger(this.NowPage) )
			this.NowPage = "1";
		if( !TextSet.IsInteger(this.com_ArticleID) )
			this.com_ArticleID = "0";
	}
	
	
	private void init() 
	{
		GetID();
		//------------------------------
		Templet		= FileSet.GetTextFile(Img.TempletPath + "/comment.html", "utf-8");	
		conn		= new SqlConnection(DB.ConnectionString);
		conn.Open();
		//------------------------------
		GetArticleInfo();
		// If no article row is found, ArticleTitleWithLink stays null and String.Replace removes
		// the placeholder.
		Templet		= Templet.Replace("{$ArticleTitle$}",ArticleTitleWithLink);
		string commentOfList = GetCommentList();
		if(this.NowPage!="1") Templet = Templet.Replace("{$PageTitle$}", this.ArticleTitle + "-评论第" + this.NowPage + "页");
			else Templet = Templet.Replace("{$PageTitle$}", this.ArticleTitle + "-评论");		
		Templet		= Templet.Replace("{$Pagination$}",Pagination);
		Templet		= Templet.Replace("{$CommentList$}",commentOfList);	
		//------------------------------
		conn.Close();
		conn.Dispose();	
	}
	
	private int GetArticleInfo(){
		string selectStr = "select top 1 Title, HtmlUrl from [xn_Article] where ID=" + this.com_ArticleID;
		SqlCommand comm	= new SqlCommand(selectStr, conn);
		SqlDataReader sdr = comm.ExecuteReader();
		if (sdr.Read()) {
			this.ArticleTitle	= sdr["Title"].ToString();
			this.ArticleTitleWithLink = "<a href=\"" + Web.GetWebIndexUrl() + ResolveUrl(sdr["HtmlUrl"].ToString()) + "\">" + this.ArticleTitle + "</a>";
		}
		sdr.Close();
		sdr.Dispose();
		comm.Dispose();
		return 0;
	}
	
	
	/// <summary>
	/// Counts the visible comments, derives the page count at 15 per page, and builds the HTML for
	/// the current page. For example, 30 comments give 2 pages, 31 give 3, and 0 still gives 1.
	/// </summary>
	private string GetCommentList()
	{
		int PageCount	= 0;
		//------------------- 得到评论数量		
		string Where = "com_IsDel=0 and com_ArticleID=" + this.com_ArticleID;
		SqlCommand comm = new SqlCommand();
		comm.Connection = this.conn;		
		comm.CommandText = "select count(*) as com_Count from [xn_Comment] where " + Where;
		SqlDataReader sdr = comm.ExecuteReader();
		if(sdr.Read())
			PageCount = Convert.ToInt32(sdr["com_Count"]);		
		sdr.Close();
		//--------------------------- 计算总页数
		if (PageCount%15 == 0)
			PageCount = PageCount/15;
		else PageCount = PageCount/15+1;
		if(PageCount==0)
			PageCount=1;
		//--------------------------- 判断页码
		int thisPage = int.Parse(this.NowPage);
		// An out-of-range page is clamped, so p=9 with 3 pages shows page 3.
		if(thisPage<1) this.NowPage = "1";
		if(thisPage>PageCount) this.NowPage = PageCount.ToString();		
		//------------------- 得到评论列表		
		StringBuilder sbr = new StringBuilder();
		sdr = CMS.Business.comm.PageSet.GetPageDataReader(15
		                                                  ,Convert.ToInt32(this.NowPage)
		                                                  ,"com_ID, com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent"
		                                                  ,"[xn_Comment]"
		                                                  ,"com_ID"
		                                                  ,false
		                                                  ,Where,ref comm);
		while(sdr.Read())
		{
			string com_ID 			= sdr["com_ID"].ToString();				//评论ID
			string com_Content 		= sdr["com_Content"].ToString();			//评论内容
			string com_IP			= sdr["com_IP"].ToString();				//评论IP
			string com_Floor	= sdr["com_Floor"].ToString();			//楼层
			string com_AddTime	= sdr["com_AddTime"].ToString();			//发布时间
			string com_UserID	= sdr["com_UserID"].ToString();			//会员ID
			string com_QQH		= sdr["com_QQH"].ToString();				//是否悄悄话
			string com_HaveHF	= sdr["com_HaveHF"].ToString();			//是否有回复	
			string com_HFContent= sdr["com_HFContent"].ToString();			//回复内容	
			
			// The last part of the IP is masked with "*".
			com_IP		= TextSet.SetIPLastBit(com_IP,"*");

			sbr.Append("<div class=\"pl\">");
			sbr.Append("<div class=\"t\"><strong>#" + com_Floor + "楼</strong> " + com_IP + " 发表于 " + com_AddTime + "</div>");
			sbr.Append("<p>");
			// For comments with com_QQH "1", both the comment and the reply are replaced by a
			// placeholder notice.
			if(com_QQH!="1")
				sbr.Append(com_Content);
			else
				sbr.Append("<strong>***悄悄话***仅管理员可见***</strong>");//如果是悄悄话，就不显示
			sbr.Append("</p>");
			if(com_HaveHF == "1")				//是否有回复
			{
				sbr.Append("<div class=\"hf\">");
				sbr.Append("<strong>管理员回复：</strong>");
				sbr.Append("<br />");
				if(com_QQH!="1")				//是否是悄悄话
					sbr.Append(com_HFContent);
				else
					sbr.Append("***回复隐藏***评论者可以通过预留联系方式查看***");
				sbr.Append("</div>");
			}
			sbr.Append("</div>");			
		}		
		sdr.Close();
		sdr.Dispose();
		comm.Dispose();
		//------------------------
		PageSet p		= new PageSet();
		// Pagination links use the same page size and the clamped NowPage.
		this.Pagination	= p.GetPagination(15, PageCount, Convert.ToInt32(this.NowPage), "条", "comment.aspx?id=" + this.com_ArticleID + "&amp;p=", 20);		
		return sbr.ToString();
	}
}
#endregion
