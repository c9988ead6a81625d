/*
 * Builds the comment administration list for the article named in the query string, over a single
 * SQL connection kept in a field while init runs.
 */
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

public partial class xn_comment_admin : System.Web.UI.Page
{
    #region 得到传递过来的数值 -- private void GetID()
    /// <summary>
    /// 得到传递过来的数值
    /// </summary>
    private void GetID()
    {
        // Missing or non-integer values fall back to article "0" and page "1".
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
        // Opened before GetCommentList, which works through the shared conn field; Pagination is
        // read only after the list has been built.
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
}
