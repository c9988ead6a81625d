using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using CMS.Business.comm;
using rallarix.fun;

public class xn_comment_admin : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected Literal lit_CommentList;
    protected Literal lit_Pagination;

    private string com_ArticleID;
    private string NowPage;
    private SqlConnection conn;//数据库连接
    private string Pagination;

    /// <summary>
    /// 页面初始化
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (CMS.Business.comm.UserID.GetUserID() == "0")
        {
            Response.Redirect("login.aspx");
        }
        init();
    }

    #region 得到传递过来的数值 -- private void GetID()
    /// <summary>
    /// 得到传递过来的数值
    /// </summary>
    private void GetID()
    {
        com_ArticleID = Request.QueryString["ID"];
        NowPage = Request.QueryString["p"];

        if (!TextSet.IsInteger(com_ArticleID))
        {
            com_ArticleID = "0";
        }
        if (!TextSet.IsInteger(NowPage))
        {
            NowPage = "1";
        }
    }
    #endregion

    #region 初始化 -- void init()
    /// <summary>
    /// 初始化
    /// </summary>
    void init()
    {
        GetID();

        //实例化连接对象
        conn = new SqlConnection(CMS.Config.DB.ConnectionString);
        conn.Open();
        string rt_CommentList;
        //获得评论列表
        rt_CommentList = GetCommentList();

        lit_Pagination.Text = Pagination;
        lit_CommentList.Text = rt_CommentList;

        conn.Close();
        conn.Dispose();
    }
    #endregion

    #region 获得评论列表 -- string GetCommentList()
    /// <summary>
    /// 获得评论列表
    /// </summary>
    /// <returns></returns>
    private string GetCommentList()
    {
        int TotalCount = 0;
        string TempSQL;

        #region 首先判断分页所需数据 ----  TempSQL

        TempSQL = "com_IsDel=0 and com_ArticleID";
        if (com_ArticleID == "0")
        {
            TempSQL += ">0";
        }
        else
        {
            TempSQL = TempSQL + "=" + com_ArticleID;
        }

        SqlCommand cmd = new SqlCommand();
        cmd.Connection = conn;
        cmd.CommandText = "select count(*) as com_Count from [xn_Comment] where " + TempSQL;
        SqlDataReader sdr = cmd.ExecuteReader();
        if (sdr.Read())
        {
            TotalCount = Convert.ToInt32(sdr["com_Count"]);
        }
        sdr.Close();

        //计算总页数
        if (TotalCount % 15 == 0)
        {
            TotalCount = TotalCount / 15;
        }
        else
        {
            TotalCount = TotalCount / 15 + 1;
        }

        if (TotalCount == 0)
        {
            TotalCount = 1;
        }

        int lNowPage = int.Parse(NowPage);
        if (lNowPage < 1)
        {
            NowPage = "1";
        }
        if (lNowPage > TotalCount)
        {
            NowPage = TotalCount.ToString();
        }

        #endregion

        StringBuilder stb = new StringBuilder();

        sdr = PageSet.GetPageDataReader(15, Convert.ToInt32(NowPage), "com_ID, com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent, xn_Article.Title, xn_Article.HtmlUrl", "[xn_Comment], [xn_Article]", "com_ID", false, TempSQL + " and xn_Article.ID=xn_Comment.com_ArticleID", ref cmd);
        while (sdr.Read())
        {
            string rc_ID, rc_Content, rc_IP, rc_Floor, rc_AddTime, rc_UserID, rc_QQH, rc_HaveHF, rc_HFContent, ra_Title, ra_HtmlUrl;
            rc_ID = sdr["com_ID"].ToString();
            rc_Content = sdr["com_Content"].ToString();
            rc_IP = sdr["com_IP"].ToString();
            rc_Floor = sdr["com_Floor"].ToString();
            rc_AddTime = sdr["com_AddTime"].ToString();
            rc_UserID = sdr["com_UserID"].ToString();
            rc_QQH = sdr["com_QQH"].ToString();
            rc_HaveHF = sdr["com_HaveHF"].ToString();
            rc_HFContent = sdr["com_HFContent"].ToString();
            ra_Title = sdr["Title"].ToString();
            ra_HtmlUrl = sdr["HtmlUrl"].ToString();

            stb.Append("<div class=\"pl\">");
            stb.Append("<div class=\"t\"><div class=\"l\"><strong>#");
            stb.Append(rc_Floor);
            stb.Append("楼</strong> ");
            stb.Append(rc_IP);
            stb.Append(" 发表于 ");
            stb.Append(rc_AddTime);
            stb.Append(" 《<a href=\"" + ra_HtmlUrl + "\" " + "title=\"" + ra_Title + "\" " + "target=\"_blank\">" + ra_Title + "</a>》");
            stb.Append("</div><div class=\"r\">");
            stb.Append("<a " +
                "onclick=\"if(window.confirm('您确定要隐藏《" + ra_Title + "》[#" + rc_Floor + "楼]评论么？')){window.location.href='comment_del.aspx?com_ID=" + rc_ID + "&p=" + NowPage + "&ID=" + com_ArticleID + "'};\"" +
                ">隐藏</a> ");
            stb.Append("<a " +
            "onclick=\"if(window.confirm('您确定要回复《" + ra_Title + "》[#" + rc_Floor + "楼]评论么？')){window.location.href='comment_hf.aspx?com_ID=" + rc_ID + "&p=" + NowPage + "&ID=" + com_ArticleID + "'};\"" +
            ">回复</a> ");
            stb.Append("</div>");
            stb.Append("</div>");
            stb.Append("<p>");
            if (rc_QQH != "1")
            {
                stb.Append(rc_Content);
            }
            else
            {
                stb.Append("<strong>***作者设置了悄悄话***</strong><br />");
                stb.Append(rc_Content);
            }
            stb.Append("</p>");
            if (rc_HaveHF == "1")
            {
                stb.Append("<div class=\"hf\"><strong>管理员回复：</strong><br />");
                if (rc_QQH != "1")
                {
                    stb.Append(rc_HFContent);
                }
                else
                {
                    stb.Append("***回复发送到评论者预留联系方式***<br />");
                    stb.Append(rc_HFContent);
                }
                stb.Append("</div>");
            }
            stb.Append("</div>");
        }
        sdr.Close();
        sdr.Dispose();
        cmd.Dispose();

        PageSet pst = new PageSet();
        Pagination = pst.GetPagination(15, TotalCount, Convert.ToInt32(NowPage), "条", "comment_admin.aspx?id=" + com_ArticleID + "&amp;p=", 20);

        return stb.ToString();
    }
    #endregion
}
