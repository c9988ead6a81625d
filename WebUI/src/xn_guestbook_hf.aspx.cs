/*
 * Lets a logged-in admin write or change the reply to one xn_Comment row, chosen by the com_ID
 * query value, then returns to guestbook_admin.aspx on the same page. On the first request, init
 * loads the row through GetCommentList, which fills the com_ fields and the preview HTML, and puts
 * any earlier reply in the text box. On postback only GetID runs, so but_Save_Click works from the
 * com_ID and p query values and the typed text.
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
using System.Text;
using System.Data.SqlClient;
using CMS.Business.comm;

public class xn_guestbook_hf : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected Literal lit_CommentList;
    protected TextBox txt_Content;
    protected Button but_Save;

    private string com_ArticleID;
    private string NowPage;
    private string com_ID;
    private string com_Content;
    private string com_IP;
    private string com_Floor;
    private string com_AddTime;
    private string com_UserID;
    private string com_QQH;
    private string com_HaveHF;
    private string com_HFContent;

    private SqlConnection conn;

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
        com_ArticleID = "0";
        NowPage = Request.QueryString["p"];
        if (TextSet.IsInteger(NowPage) == false)
        {
            NowPage = "1";
        }
        com_ID = Request.QueryString["com_ID"];
        if (TextSet.IsInteger(com_ID) == false)
        {
            // A com_ID that TextSet.IsInteger rejects becomes "0", and p falls back to "1" the
            // same way.
            com_ID = "0";
        }
    }

    /// <summary>
    /// 加载初始页面
    /// </summary>
    private void init()
    {
        GetID();
        if (!Page.IsPostBack)
        {
            conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            string tmpHTML = GetCommentList();
            conn.Close();
            conn.Dispose();

            // If no row matched, com_Floor is still null and the title shows an empty floor
            // number.
            lab_PageTitle.Text = "回复[#" + com_Floor + "楼]留言";
            lit_CommentList.Text = tmpHTML;
            // 如果已经回复过，则显示上次的回复内容
            if (com_HaveHF == "1")
            {
                // Reverses what but_Save_Click stores: the reply is HTML-decoded and each "<br />"
                // turned back into "\r\n" for the multi-line text box.
                com_HFContent = HttpUtility.HtmlDecode(com_HFContent);
                com_HFContent = com_HFContent.Replace("<br />", "\r\n");
                txt_Content.Text = com_HFContent;
            }
        }
    }

    /// <summary>
    /// 获取留言信息
    /// </summary>
    /// <returns></returns>
    private string GetCommentList()
    {
        StringBuilder tmpHTML = new StringBuilder();
        string SqlStr = "select top 1 com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent " +
            "from [xn_Comment] where com_ID=" + com_ID;
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            // These fields are filled here so init can read com_Floor, com_HaveHF and
            // com_HFContent after the connection is closed.
            com_Content = dr["com_Content"].ToString();
            com_IP = dr["com_IP"].ToString();
            com_Floor = dr["com_Floor"].ToString();
            com_AddTime = dr["com_AddTime"].ToString();
            com_UserID = dr["com_UserID"].ToString();
            com_QQH = dr["com_QQH"].ToString();
            com_HaveHF = dr["com_HaveHF"].ToString();
            com_HFContent = dr["com_HFContent"].ToString();
            tmpHTML.Append("<div class=\"pl\">");
            tmpHTML.Append("<div class=\"t\"><div class=\"l\"><strong>#");
            tmpHTML.Append(com_Floor);
            tmpHTML.Append("楼</strong> ");
            tmpHTML.Append(HttpUtility.HtmlEncode(com_IP));
            tmpHTML.Append(" 发表于 ");
            tmpHTML.Append(com_AddTime);
            tmpHTML.Append("</div></div>");
            tmpHTML.Append("<p>");
            // 非设为悄悄话的留言
            if (com_QQH != "1")
            {
                tmpHTML.Append(com_Content);
            }
            // 设为悄悄话的留言
            else
            {
                tmpHTML.Append("<strong>***作者设置了悄悄话***</strong><br />");
                tmpHTML.Append(com_Content);
            }
            tmpHTML.Append("</p>");
            tmpHTML.Append("</div>");
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();
        return tmpHTML.ToString();
    }

    /// <summary>
    /// 保存回复
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void but_Save_Click(object sender, EventArgs e)
    {
        com_HFContent = txt_Content.Text.Trim();
        // 判断是否设置了回复内容
        if (com_HFContent == "")
        {
            // An empty reply is still saved, but with com_HaveHF "0", so the admin list no longer
            // shows a reply block.
            com_HaveHF = "0";
        }
        else
        {
            com_HaveHF = "1";
        }
        // 转换回复文本内容
        com_HFContent = XhtmlSet.ReplaceEnter(com_HFContent, "{*Enter*}");
        com_HFContent = HttpUtility.HtmlEncode(com_HFContent);
        com_HFContent = com_HFContent.Replace("{*Enter*}", "<br />");
        // 连接数据库
        conn = new SqlConnection(DB.ConnectionString);
        conn.Open();
        // 修改留言回复内容
        SqlCommand cmd = new SqlCommand("update [xn_Comment] set com_HFContent=@com_HFContent, " + 
            "com_HaveHF=@com_HaveHF, com_HFTime=getdate() where com_ID=" + com_ID, conn);
        // com_HFTime is set by getdate(), so it uses the database server's clock.
        cmd.Parameters.AddWithValue("@com_HFContent", com_HFContent);
        cmd.Parameters.AddWithValue("@com_HaveHF", com_HaveHF);
        cmd.ExecuteNonQuery();
        cmd.Dispose();
        conn.Close();
        conn.Dispose();
        // Returns to the admin list on the page the reply link came from.
        Response.Redirect("guestbook_admin.aspx?p=" + NowPage);
    }
}
