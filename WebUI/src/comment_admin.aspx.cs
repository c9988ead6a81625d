/*
 * Builds the admin view of visible comments, one page of 15 at a time, for either one article or
 * all of them. Page_Load sends visitors with user ID "0" to login.aspx before anything else runs.
 * GetCommentList counts matching comments on the open conn, turns the count into a page count and
 * clamps NowPage into range. It then reads the page rows joined to their article and renders each
 * as HTML with hide and reply links. The pagination markup is left in the Pagination field rather
 * than returned.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using rallarix.fun;
using System.Data.SqlClient;
using CMS.Business.comm;
using CMS.Config;

public partial class xn_comment_admin : System.Web.UI.Page
{
    private string com_ArticleID, NowPage;
    private SqlConnection conn;
    private string Pagination;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (UserID.GetUserID() == "0")
        {
            Response.Redirect("login.aspx");
        }
        this.init();
    }

    private string GetCommentList()
    {
        int Count = 0;
        // com_ArticleID "0" selects comments of every article (any id above 0); otherwise only the
        // given article, through a parameter.
        string Where = "com_IsDel=0 and com_ArticleID";
        if (com_ArticleID == "0")
        {
            Where += ">0";
        }
        else
        {
            Where += "=@com_ArticleID";
        }

        SqlCommand MyCommand = new SqlCommand();
        MyCommand.Connection = conn;
        if (com_ArticleID != "0")
        {
            // The same command, with this parameter, is later handed to PageSet.GetPageDataReader
            // together with Where text that names @com_ArticleID.
            MyCommand.Parameters.AddWithValue("@com_ArticleID", com_ArticleID);
        }
        MyCommand.CommandText = "select count(*) as com_Count from [xn_Comment] where " + Where;
        
        SqlDataReader MyReader = MyCommand.ExecuteReader();
        if (MyReader.Read())
        {
            Count = Convert.ToInt32(MyReader["com_Count"]);
        }
        MyReader.Close();
        // Count now becomes a page count, rounding up: 30 comments give 2 pages, 31 give 3, and 0
        // give 0, which is raised to 1 below.
        if (Count % 15 == 0)
        {
            Count /= 15;
        }
        else
        {
            Count = (Count / 15 + 1);
        }
        if (Count == 0)
        {
            Count = 1;
        }
        // NowPage must be an integer string or int.Parse throws; out-of-range values are clamped,
        // e.g. "5" with 3 pages becomes "3" and "0" becomes "1".
        int iOtherPageCount = int.Parse(NowPage);
        if (iOtherPageCount < 1)
        {
            NowPage = "1";
        }
        if (iOtherPageCount > Count)
        {
            NowPage = Count.ToString();      
        }

        // The page query reuses MyCommand, so the count reader above must be closed first.
        StringBuilder Strs = new StringBuilder();
        //获取数据
        MyReader = PageSet.GetPageDataReader(15, Convert.ToInt32(NowPage), "com_ID, com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent, xn_Article.Title, xn_Article.HtmlUrl", "[xn_Comment], [xn_Article]", "com_ID", false, Where + " and xn_Article.ID=xn_Comment.com_ArticleID", ref MyCommand);
        string com_ID, com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent, Title, HtmlUrl;
        while (MyReader.Read())
        {
            com_ID = MyReader["com_ID"].ToString();
            com_Content = MyReader["com_Content"].ToString();
            com_IP = MyReader["com_IP"].ToString();
            com_Floor = MyReader["com_Floor"].ToString();
            com_AddTime = MyReader["com_AddTime"].ToString();
            com_UserID = MyReader["com_UserID"].ToString();
            com_QQH = MyReader["com_QQH"].ToString();
            com_HaveHF = MyReader["com_HaveHF"].ToString();
            com_HFContent = MyReader["com_HFContent"].ToString();
            Title = MyReader["Title"].ToString();
            // ResolveClientUrl turns the stored URL into one relative to this page, so the link
            // works from the admin folder.
            HtmlUrl = this.Page.ResolveClientUrl(MyReader["HtmlUrl"].ToString());
            Strs.Append("<div class=\"pl\">");
                Strs.Append("<div class=\"t\"><div class=\"l\"><strong>#");
                Strs.Append(com_Floor);
                Strs.Append("楼</strong> ");
                Strs.Append(com_IP);
                Strs.Append(" 发表于 ");
                Strs.Append(com_AddTime);
                Strs.Append(" 《<a href=\"" + HtmlUrl + "\" title=\"" + Title + "\" target=\"_blank\">" + Title + "</a>》");
                Strs.Append("</div><div class=\"r\">");
                // Both links carry the comment id, the current page and the article filter, so
                // comment_del.aspx and comment_hf.aspx can return to the same view.
                Strs.Append("<a onclick=\"if(window.confirm('您确定要隐藏《" + Title + "》[#" + com_Floor + "楼]评论么？')){window.location.href='comment_del.aspx?com_ID=" + com_ID + "&p=" + NowPage + "&ID=" + com_ArticleID + "'};\">隐藏</a> ");
                Strs.Append("<a onclick=\"if(window.confirm('您确定要回复《" + Title + "》[#" + com_Floor + "楼]评论么？')){window.location.href='comment_hf.aspx?com_ID=" + com_ID + "&p=" + NowPage + "&ID=" + com_ArticleID + "'};\">回复</a> ");
                Strs.Append("</div>");
                Strs.Append("</div>");
                Strs.Append("<p>");
                // com_QQH "1" only adds a marker line; the content itself is shown either way.
                if (com_QQH != "1")
                {
                    Strs.Append(com_Content);
                }
                else
                {
                    Strs.Append("<strong>***作者设置了悄悄话***</strong><br />");
                    Strs.Append(com_Content);
                }
                Strs.Append("</p>");
                // The reply block appears only when com_HaveHF is "1", with its own marker when
                // com_QQH is "1".
                if (com_HaveHF == "1")
                {
                    Strs.Append("<div class=\"hf\"><strong>管理员回复：</strong><br />");
                    if (com_QQH != "1")
                    {
                        Strs.Append(com_HFContent);
                    }
                    else
                    {
                        Strs.Append("***回复发送到评论者预留联系方式***<br />");
                        Strs.Append(com_HFContent);
                    }
                    Strs.Append("</div>");
                }
            Strs.Append("</div>");
        }
        MyReader.Close();
        MyReader.Dispose();
        MyCommand.Dispose();

        PageSet PageSets = new PageSet();
        // Count here holds the page count from above, not the number of comments; the link base
        // keeps the article filter and is followed by the page number.
        Pagination = PageSets.GetPagination(15, Count, Convert.ToInt32(NowPage), "条", "comment_admin.aspx?id=" + com_ArticleID + "&amp;p=", 20);
        return Strs.ToString();
    }
}
