/*
 * Lets a signed-in user write or edit the reply to one comment. Every request first reads the
 * article id, page number and comment id from the query string. On first load, one shared
 * connection serves two lookups: the article title and the comment's own fields and HTML. The page
 * title and comment list are then filled, and any saved reply is put back into the text box. On
 * postback, the save button encodes the text, writes it to that comment row and returns to the
 * comment admin list for the same article and page.
 */
using System;
using System.Data.SqlClient;

public class xn_comment_hf : System.Web.UI.Page
{
    /// <summary>
    /// Query values are kept as strings; when missing or not integers they fall back to "0" for ids
    /// and "1" for the page.
    /// </summary>
    string com_ArticleID, NowPage, com_ID;
    string com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent;

    /// <summary>
    /// Opened by init or the save handler and closed before they end; the two lookup methods assume
    /// it is already open.
    /// </summary>
    SqlConnection conn;

    string ArticleTitle, ArticleTitleWithLink;

    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Label lab_PageTitle;
    protected System.Web.UI.WebControls.Literal lit_CommentList;
    protected System.Web.UI.WebControls.TextBox txt_Content;
    protected System.Web.UI.WebControls.Button but_Save;

    protected void Page_Load(object sender, EventArgs e)
    {
        //判断用户是否已经登录
        if (CMS.Business.comm.UserID.GetUserID() == "0")
        {
            Response.Redirect("login.aspx");
        }


        init();
    }

    //获取传入ID
    void GetID()
    {
        com_ArticleID = Request.QueryString["ID"];
        // For example ?ID=abc gives "0"; the value is only passed on to the redirect after saving.
        if (!rallarix.fun.TextSet.IsInteger(com_ArticleID))
        {
            com_ArticleID = "0";
        }

        NowPage = Request.QueryString["p"];
        if (!rallarix.fun.TextSet.IsInteger(NowPage))
        {
            NowPage = "1";
        }

        com_ID = Request.QueryString["com_ID"];
        if (!rallarix.fun.TextSet.IsInteger(com_ID))
        {
            com_ID = "0";
        }
    }

    void init()
    {
        // Runs on postbacks too, since Page_Load comes before the button event, so but_Save_Click
        // can use com_ID, NowPage and com_ArticleID.
        GetID();

        if (!this.Page.IsPostBack)
        {
            conn = new SqlConnection(CMS.Config.DB.ConnectionString);
            conn.Open();

            // Each lookup closes its reader before returning, because one connection holds only
            // one open reader at a time.
            GetArticleInfo();

            string CommentListHTML = GetCommentList();

            conn.Close();
            conn.Dispose();

            //输出页面标题
            lab_PageTitle.Text = "回复《" + ArticleTitleWithLink + "》[#" + com_Floor + "楼]评论";

            //输出评论
            lit_CommentList.Text = CommentListHTML;

            //如果已经有回复的话，显示当前回复内容，输出文本框
            if (com_HaveHF == "1")
            {
                // Undoes the save encoding: HTML entities are decoded and each "<br />" becomes a
                // line break, so "a&lt;b<br />c" shows as "a<b" and "c" on two lines.
                com_HFContent = Server.HtmlDecode(com_HFContent);
                com_HFContent = com_HFContent.Replace("<br />", "\r\n");
                txt_Content.Text = com_HFContent;
            }

        }
    }

    //获取文章标题
    //返回值：始终返回0
    int GetArticleInfo()
    {
        // The article is found through the comment's own com_ArticleID, not through the ID query
        // value.
        string SqlString = "select top 1 xn_Article.Title, xn_Article.HtmlUrl from [xn_comment], [xn_Article] where xn_Comment.com_ID=@com_ID and xn_Article.ID=xn_Comment.com_ArticleID";

        SqlCommand comm = new SqlCommand(SqlString, conn);
        comm.Parameters.AddWithValue("@com_ID", com_ID);
        SqlDataReader reader = comm.ExecuteReader();
        if (reader.Read())
        {
            ArticleTitle = reader["Title"].ToString();
            ArticleTitleWithLink = "<a href=\"" + CMS.Config.Web.GetWebIndexUrl() + ResolveUrl(reader["HtmlUrl"].ToString()) + "\" target=\"_blank\">" + ArticleTitle + "</a>";
        }
        reader.Close();
        reader.Dispose();
        comm.Dispose();

        return 0;
    }

    string GetCommentList()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        string SqlString = "select top 1 com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent from [xn_Comment] where com_ID=@com_ID";

        SqlCommand comm = new SqlCommand(SqlString, conn);
        comm.Parameters.AddWithValue("@com_ID", com_ID);
        SqlDataReader reader = comm.ExecuteReader();

        // Besides building the HTML, the fields set here are read afterwards by init for the floor
        // number, reply flag and reply text.
        if (reader.Read())
        {
            com_Content = reader["com_Content"].ToString();
            com_IP = reader["com_IP"].ToString();
            com_Floor = reader["com_Floor"].ToString();
            com_AddTime = reader["com_AddTime"].ToString();
            com_UserID = reader["com_UserID"].ToString();
            com_QQH = reader["com_QQH"].ToString();
            com_HaveHF = reader["com_HaveHF"].ToString();
            com_HFContent = reader["com_HFContent"].ToString();

            sb.Append("<div class=\"pl\">");
            sb.Append("<div class=\"t\"><div class=\"l\"><strong>#");
            sb.Append(com_Floor);
            sb.Append("楼</strong> ");
            sb.Append(com_IP);
            sb.Append(" 发表于 ");
            sb.Append(com_AddTime);
            sb.Append("</div></div>");
            sb.Append("<p>");
            // When com_QQH is "1", a marker line is added, but the content is still shown.
            if (com_QQH != "1")
            {
                sb.Append(com_Content);
            }
            else
            {
                sb.Append("<strong>***作者设置了悄悄话***</strong><br />");
                sb.Append(com_Content);
            }
            sb.Append("</p>");
            sb.Append("</div>");
        }
        reader.Close();
        reader.Dispose();
        comm.Dispose();

        return sb.ToString();
    }

    protected void but_Save_Click(object sender, EventArgs e)
    {
        com_HFContent = txt_Content.Text.Trim();
        // Empty text stores an empty reply with flag "0", which clears an earlier reply.
        if (com_HFContent == "")
        {
            com_HaveHF = "0";
        }
        else
        {
            com_HaveHF = "1";
        }
        //取出其中文本编辑器编辑的内容
        com_HFContent = rallarix.fun.XhtmlSet.ReplaceEnter(com_HFContent, "{*Enter*}");
        com_HFContent = Server.HtmlEncode(com_HFContent);
        com_HFContent = com_HFContent.Replace("{*Enter*}", "<br />");

        conn = new SqlConnection(CMS.Config.DB.ConnectionString);
        conn.Open();

        string SqlString = "update [xn_Comment] set com_HFContent=@com_HFContent, com_HaveHF=@com_HaveHF, com_HFTime=getdate() where com_ID=@com_ID";
        SqlCommand comm = new SqlCommand(SqlString, conn);
        comm.Parameters.AddWithValue("@com_HFContent", com_HFContent);
        comm.Parameters.AddWithValue("@com_HaveHF", com_HaveHF);
        comm.Parameters.AddWithValue("@com_ID", com_ID);
        comm.ExecuteNonQuery();
        comm.Dispose();

        conn.Close();
        conn.Dispose();

        // Goes back to the admin list page and article read in GetID during this postback.
        Response.Redirect("comment_admin.aspx?p=" + NowPage + "&ID=" + com_ArticleID);
    }
}
