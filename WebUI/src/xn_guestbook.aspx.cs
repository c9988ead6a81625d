/*
 * Renders the guestbook page from guestbook.html in the configured template folder. Every {$...$}
 * label in the template is passed to ReplaceXNLabel, which sends getsortartlist to the shared
 * article-list builder, sends getcommentlist to GetCommentList, and puts any other label back as
 * it was. GetCommentList pages through comment rows whose article id is 0, fills the per-entry
 * template fragments and sets Pagination. The {$Page$} and {$Pagination$} replacements in init
 * must therefore run after the label loop, and the result is written out in the site charset.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using rallarix.fun;
using System.Collections.Generic;
using System.Data.SqlClient;
using CMS.Business.comm;

public class xn_guestbook : System.Web.UI.Page
{
    private string Templet;
    private string WebID;
    private string Charset;
    private string com_ArticleID;
    /// <summary>
    /// The page number is kept as a string: GetID defaults it to "1" and GetCommentList clamps it
    /// to the valid range.
    /// </summary>
    private string NowPage;
    private SqlConnection conn;
    /// <summary>
    /// This is filled only by GetCommentList; if the template has no getcommentlist label it stays
    /// null, and the Replace call then removes {$Pagination$}.
    /// </summary>
    private string Pagination;
    protected void Page_Load(object sender, EventArgs e)
    {
        init();
        // The output encoding is set to the same charset the template was read with.
        Response.ContentEncoding = System.Text.Encoding.GetEncoding(Charset);
        Response.Write(Templet);
    }
    /// <summary>
    /// 获取页码参数
    /// </summary>
    private void GetID()
    {
        // Guestbook entries are the comment rows whose article id is 0.
        com_ArticleID = "0";
        //页编号
        NowPage = Request.QueryString["p"];
        // A missing or non-integer p falls back to page 1.
        if (!TextSet.IsInteger(this.NowPage))
        {
            NowPage = "1";
        }
    }
    private void init()
    {
        GetID();
        Charset = CMS.Config.Web.GetCharset();
        Templet = FileSet.GetTextFile(CMS.Config.Img.TempletPath + "/guestbook.html", Charset);
        conn = new SqlConnection(CMS.Config.DB.ConnectionString);
        conn.Open();
        //更新模板中新闻调用标签
        List<string> listXN = TextSet.GetAllMidStr(Templet, "{$", "$}", false);
        for (int i = 0; i < listXN.Count; i++)
        {
            Templet = Templet.Replace("{$" + listXN[i].ToString() + "$}", ReplaceXNLabel(listXN[i].ToString(), ref conn));
        }
        conn.Close();
        conn.Dispose();
        // NowPage may have been clamped by GetCommentList: p=2 gives "第2页", while page 1 leaves
        // the placeholder empty.
        if (this.NowPage != "1")
        {
            Templet = Templet.Replace("{$Page$}", "第" + NowPage + "页");
        }
        else
        {
            Templet = Templet.Replace("{$Page$}", "");
        }
        Templet = Templet.Replace("{$Pagination$}", Pagination);
    }

    /// <summary>
    /// 根据标签内容替换标签
    /// </summary>
    /// <param name="XNLable">标签内容</param>
    /// <returns>绑定后的数据内容</returns>
    private string ReplaceXNLabel(string XNLable, ref SqlConnection conn)
    {
        List<string> strArray = CMS.Business.xn.create.comm.GetXNLabel(XNLable);
        switch (strArray[0].ToString().ToLower())
        {
            case "getsortartlist":
                // Only a label with exactly 10 parts is expanded; with any other count the label
                // is replaced by its inner text without the delimiters.
                if (strArray.Count == 10)
                {
                    XNLable = CMS.Business.xn.create.comm.GetSortArtList(Convert.ToInt32(strArray[1]), Convert.ToInt32(strArray[2]), strArray[3].ToString(), strArray[4].ToString(), strArray[5].ToString(), Convert.ToInt32(strArray[6]), strArray[7].ToString(), strArray[8].ToString(), strArray[9].ToString(), ref conn, this.Page);
                }
                break;
            case "getcommentlist":
                // Parts 1 to 4 are the page size, the opening fragment, the closing fragment and
                // the reply fragment.
                XNLable = GetCommentList(Convert.ToInt32(strArray[1]), strArray[2].ToString(), strArray[3].ToString(), strArray[4].ToString());
                break;
            default:
                // Unknown labels are put back with their delimiters so that later replacements can
                // still find them.
                XNLable = "{$" + XNLable + "$}";
                break;
        }
        return XNLable;
    }
    /// <summary>
    /// 分页显示评论
    /// </summary>
    /// <returns>评论列表</returns>
    private string GetCommentList(int OneCount, string TempBigL, string TempBigR, string TempAdmin)
    {
        int ArticleCount = 0;
        SqlDataReader dr;
        string CommonWhere;
        CommonWhere = "com_IsDel=0 and com_ArticleID=" + com_ArticleID;
        SqlCommand cmd = new SqlCommand();
        cmd.Connection = conn;
        cmd.CommandText = "select count(*) as com_Count from [xn_Comment] where " + CommonWhere;
        dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            ArticleCount = Convert.ToInt32(dr["com_Count"]); ;
        }
        dr.Close();

        // Ceiling division: 23 comments at 10 per page gives 3 pages; zero comments gives 0, which
        // is raised to 1 so there is always one page.
        if (ArticleCount % OneCount == 0)
        {
            ArticleCount = ArticleCount / OneCount;
        }
        else
        {
            ArticleCount = ArticleCount / OneCount + 1;
        }
        if (ArticleCount == 0)
        {
            ArticleCount = 1;
        }

        // The requested page is clamped to the valid range, so p=9 with 3 pages shows page 3.
        if (int.Parse(NowPage) < 1)
        {
            NowPage = "1";
        }

        if (int.Parse(NowPage) > ArticleCount)
        {
            NowPage = ArticleCount.ToString();
        }
        System.Text.StringBuilder sbrCommentList = new System.Text.StringBuilder();

        // IsOrderASC is false, so the newest comments by com_ID come first.
        dr = PageSet.GetPageDataReader(OneCount, Convert.ToInt32(NowPage),
            "com_ID, com_Content, com_IP, com_Floor, com_AddTime, com_UserID, com_QQH, com_HaveHF, com_HFContent, com_HFTime",
            "[xn_Comment]", "com_ID", false, CommonWhere, ref cmd);
        string com_ID;
        string com_Content;
        string com_IP;
        string com_Floor;
        string com_AddTime;
        string com_UserID;
        string com_QQH;
        string com_HaveHF;
        string com_HFContent;
        string com_HFTime;
        string TempTemp;
        while (dr.Read())
        {
            com_ID = dr["com_ID"].ToString();
            com_Content = dr["com_Content"].ToString();
            com_IP = dr["com_IP"].ToString();
            com_Floor = dr["com_Floor"].ToString();
            com_AddTime = dr["com_AddTime"].ToString();
            com_UserID = dr["com_UserID"].ToString();
            com_QQH = dr["com_QQH"].ToString();
            com_HaveHF = dr["com_HaveHF"].ToString();
            com_HFContent = dr["com_HFContent"].ToString();
            com_HFTime = dr["com_HFTime"].ToString();
            //隐藏IP最后一段
            com_IP = TextSet.SetIPLastBit(com_IP, "*");
            // For private messages (com_QQH "1"), the content is shown as a placeholder, and any
            // reply is hidden below as well.
            if (com_QQH == "1")
            {
                com_Content = "<strong>***悄悄话***仅管理员可见***</strong>";
            }
            // Each entry is built from TempBigL with its fields filled, then TempAdmin with the
            // reply filled only when com_HaveHF is "1", then TempBigR.
            TempTemp = TempBigL;
            TempTemp = TempTemp.Replace("{#Floor#}", com_Floor);
            TempTemp = TempTemp.Replace("{#IP#}", com_IP);
            TempTemp = TempTemp.Replace("{#AddTime#}", com_AddTime);
            TempTemp = TempTemp.Replace("{#Content#}", com_Content);
            sbrCommentList.Append(TempTemp);//生成单条留言内容

            TempTemp = TempAdmin;
            if (com_HaveHF == "1")
            {
                if (com_QQH == "1")
                {
                    com_HFContent = "***回复隐藏***留言者可以通过预留联系方式查看***";
                }
                TempTemp = TempTemp.Replace("{#HFContent#}", com_HFContent);
                TempTemp = TempTemp.Replace("{#HFTime#}", com_HFTime);
                sbrCommentList.Append(TempTemp);//有回复的话添加回复
            }
            sbrCommentList.Append(TempBigR);//留言完成
        }
        dr.Close(); dr.Dispose(); cmd.Dispose();
        PageSet pageset = new PageSet();
        // The pagination is built from the clamped page number and links to guestbook.aspx?p=N.
        Pagination = pageset.GetPagination(OneCount, ArticleCount, Convert.ToInt32(NowPage), "条", "guestbook.aspx?p=", 10);
        return sbrCommentList.ToString();
    }
}
