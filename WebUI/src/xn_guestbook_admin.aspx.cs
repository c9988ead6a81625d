/*
 * Renders the admin list of xn_Comment rows with com_IsDel=0 and com_ArticleID 0, fifteen per
 * page, each with confirm-guarded links to hide it through guestbook_del.aspx and to reply through
 * guestbook_hf.aspx. Page_Load checks the login, then init opens one connection. GetCommentList
 * counts the rows, clamps the requested page, reads that page through PageSet and builds both the
 * list HTML and the Pagination field. init copies them into the literals before closing the
 * connection.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using rallarix.fun;
using CMS.Config;
using CMS.Business.comm;
using System.Text;
using System.Data.SqlClient;

public class xn_guestbook_admin : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected Literal lit_CommentList;
    protected Literal lit_Pagination;

    private string com_ArticleID;
    private string NowPage;

    private SqlConnection conn;
    /// <summary>
    /// Filled by GetCommentList as a side effect, so init reads it only after that call.
    /// </summary>
    private string Pagination;

    protected void Page_Load(object sender, EventArgs e)
    {
        // 判断是否已经登录，如未登录，则跳转到登录页面
        if (UserID.GetUserID() == "0")
        {
            Response.Redirect("login.aspx");
        }
        init();
    }

    /// <summary>
    /// 获取参数
    /// </summary>
    private void GetID()
    {
        // The article id is fixed at 0, so only rows stored with com_ArticleID 0 are listed; a p
        // value that TextSet.IsInteger rejects becomes page 1.
        com_ArticleID = "0";
        NowPage = Request.QueryString["p"];
        if (TextSet.IsInteger(NowPage) == false)
        {
            NowPage = "1";
        }
    }

    /// <summary>
    /// 加载初始页面
    /// </summary>
    private void init()
    {
        GetID();
        conn = new SqlConnection(DB.ConnectionString);
        conn.Open();
        string tmpHTML = GetCommentList();
        lit_Pagination.Text = Pagination;
        lit_CommentList.Text = tmpHTML;
        conn.Close();
        conn.Dispose();
    }

    /// <summary>
    /// 获取留言信息
    /// </summary>
    /// <returns></returns>
    private string GetCommentList()
    {
        int ListCount = 0;
        string WhereStr;
        WhereStr = "com_IsDel=0 and com_ArticleID=" + com_ArticleID;
        // 获取留言数目，生成分页数据
        SqlCommand cmd = new SqlCommand();
        cmd.Connection = conn;
        cmd.CommandText = "select count(*) as com_Count from [xn_Comment] where " + WhereStr;
        SqlDataReader dr;
        dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            ListCount = Convert.ToInt32(dr["com_Count"]);
        }
        dr.Close();
        // 计算总共分了几页
        if (ListCount % 15 == 0)
        {
            // The page count is the row count divided by 15 and rounded up, with at least one
            // page: 31 rows give 2 + 1 = 3 pages, 30 give 2, and 0 give 1.
            ListCount = ListCount / 15;
        }
        else
        {
            ListCount = ListCount / 15 + 1;
        }
        if (ListCount == 0)
        {
            ListCount = 1;
        }
        // 检查当前页面是否合法
        int tmpPage = int.Parse(NowPage);
        // An out-of-range page is clamped, so p=7 with 3 pages shows page 3; the clamped NowPage
        // also goes into the hide and reply links and the pagination.
        if (tmpPage < 1)
        {
            NowPage = "1";
        }
        if (tmpPage > ListCount)
        {
            NowPage = ListCount.ToString();
        }

        StringBuilder tmpHTML = new StringBuilder();
        // The same SqlCommand is passed by ref to PageSet.GetPageDataReader, which returns the
        // reader for the current page; the command is disposed only after the loop.
        dr = PageSet.GetPageDataReader(15, Convert.ToInt32(NowPage), "com_ID, com_Content, com_IP, com_Floor, " + 
            "com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent", "[xn_Comment]", "com_ID", false, WhereStr, ref cmd);

        while (dr.Read())
        {
            string com_ID = dr["com_ID"].ToString();
            string com_Content = dr["com_Content"].ToString();
            string com_IP = dr["com_IP"].ToString();
            string com_Floor = dr["com_Floor"].ToString();
            string com_AddTime = dr["com_AddTime"].ToString();
            string com_UserID = dr["com_UserID"].ToString();
            string com_QQH = dr["com_QQH"].ToString();
            string com_HaveHF = dr["com_HaveHF"].ToString();
            string com_HFContent = dr["com_HFContent"].ToString();
            tmpHTML.Append("<div class=\"pl\">");
            tmpHTML.Append("<div class=\"t\"><div class=\"l\"><strong>#");
            tmpHTML.Append(com_Floor);
            tmpHTML.Append("楼</strong> ");
            // Only the IP is HTML-encoded here; the content and reply text are appended as stored.
            tmpHTML.Append(HttpUtility.HtmlEncode(com_IP));
            tmpHTML.Append(" 发表于 ");
            tmpHTML.Append(com_AddTime);
            tmpHTML.Append("</div><div class=\"r\">");
            // Both links carry the current page in p, so guestbook_hf.aspx can redirect back to
            // the same page after saving.
            tmpHTML.Append("<a onclick=\"if(window.confirm('您确定要隐藏[#" + com_Floor + "楼]留言么？')){" +
                    "window.location.href='guestbook_del.aspx?com_ID=" + com_ID + "&p=" + NowPage + "'};\">隐藏</a> ");
            tmpHTML.Append("<a onclick=\"if(window.confirm('您确定要回复[#" + com_Floor + "楼]留言么？')){" +
                    "window.location.href='guestbook_hf.aspx?com_ID=" + com_ID + "&p=" + NowPage + "'};\">回复</a> ");
            tmpHTML.Append("</div>");
            tmpHTML.Append("</div>");
            tmpHTML.Append("<p>");
            // 非设为悄悄话的留言
            if (com_QQH != "1")
            {
                tmpHTML.Append(com_Content);
            }
            // 设为悄悄话的留言
            else
            {
                // A comment with com_QQH "1" still shows its full content to the admin, with a
                // marker line before it.
                tmpHTML.Append("<strong>***作者设置了悄悄话***</strong><br />");
                tmpHTML.Append(com_Content);
            }
            tmpHTML.Append("</p>");
            // 添加管理回复
            if (com_HaveHF == "1")
            {
                // The reply block appears only when com_HaveHF is "1", which guestbook_hf.aspx
                // sets to "0" when the reply is saved empty.
                tmpHTML.Append("<div class=\"hf\"><strong>管理员回复：</strong><br />");
                // 非悄悄话回复
                if (com_QQH != "1")
                {
                    tmpHTML.Append(com_HFContent);
                }
                // 悄悄话回复
                else
                {
                    tmpHTML.Append("***回复发送到留言者预留联系方式***<br />");
                    tmpHTML.Append(com_HFContent);
                }
                tmpHTML.Append("</div>");
            }
            tmpHTML.Append("</div>");
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();

        // 获取分页数据
        PageSet p = new PageSet();

        Pagination = p.GetPagination(15, ListCount, Convert.ToInt32(NowPage), "条", "guestbook_admin.aspx?p=", 20);

        return tmpHTML.ToString();
    }
}
