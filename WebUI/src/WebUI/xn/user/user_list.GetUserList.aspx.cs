/*
 * Builds the HTML table rows for one page of users, 20 per page, optionally filtered by a LIKE
 * match on user name. One SqlCommand runs the count query first; that count sets the page total
 * and clamps NowPage. The same command, still carrying its filter parameter, then goes to
 * PageSet.GetPageDataReader for the page's rows. Rows alternate the "odd" class, and a pagination
 * row closes the table. conn must already be open, and FindUserName, NowPage and ThisUrl must be
 * set before the call.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using CMS.Business.comm;

namespace WebUI.xn.user
{
    public partial class user_list : System.Web.UI.Page
    {
        /// <summary>
        /// 加载用户列表
        /// </summary>
        /// <returns></returns>
        string GetUserList()
        {
            // One struct is reused for every row; each pass overwrites all six fields.
            CMS.Database.Structure.st_xn_User RowUser = new CMS.Database.Structure.st_xn_User();//用户结构体
            int i;
            bool IsColor = true;

            int PageCount=0;//大的总页数
            StringBuilder sb = new StringBuilder();
            SqlDataReader dr;

            string sqlWhere = "";
            string sql = "select count(*) as UserCount from [xn_User]";//总数读取SQL
            SqlCommand Comm = new SqlCommand();


            if (FindUserName != "")//判断所查找用户名
            {
                // The filter is kept apart from the count SQL so the paged query below gets the
                // same condition.
                sqlWhere = "xn_User.UserName like @FindUserName";
                sql = sql + " where " + sqlWhere;
                // Wrapping the term in % matches it anywhere in the name; the parameter stays on
                // Comm for the paged query.
                Comm.Parameters.AddWithValue("@FindUserName", '%' + FindUserName + '%');

            }

            //从总数里读取页数
            Comm.Connection = conn;
            Comm.CommandText = sql;
            dr = Comm.ExecuteReader();
            if (dr.Read())
            {
                // PageCount briefly holds the row count before it becomes a page count.
                PageCount = Convert.ToInt32(dr["UserCount"]);
            }
            dr.Close();
            // Ceiling division by 20: 45 users gives 45/20+1 = 3 pages, and 40 users gives 2.
            if (PageCount % 20 == 0)
            {
                PageCount = PageCount / 20;
            }
            else
            {
                PageCount = PageCount / 20 + 1;
            }
            // With no users the division gives 0, so it is forced to 1 and NowPage clamps to a
            // real page.
            if (PageCount == 0)
            {
                PageCount = 1;
            }
            //判断页数范围
            int nowP = int.Parse(NowPage);
            // NowPage must parse as an integer. "0" becomes "1", and "9" with 3 pages becomes "3";
            // later code reads NowPage, not nowP.
            if (nowP < 1)
            {
                NowPage = "1";
            }
            if (nowP > PageCount)
            {
                NowPage = PageCount.ToString();
            }
            //总数里读取页数完成

            dr = CMS.Business.comm.PageSet.GetPageDataReader(20, Convert.ToInt32(NowPage), "xn_User.ID, xn_User.AddTime, xn_User.LastLoginIP, xn_User.LastLoginTime, xn_User.LoginTimes, xn_User.UserName  ", "[xn_User]", "xn_User.ID", false, sqlWhere, ref Comm);

            //读取
            for (i = 0; i < 20; i++)//20条记录
            {
                // A short last page ends the loop early through the break.
                if (dr.Read())
                {
                    RowUser.ID = dr["ID"].ToString();
                    RowUser.AddTime = dr["AddTime"].ToString();
                    RowUser.LastLoginIP = dr["LastLoginIP"].ToString();
                    RowUser.LastLoginTime = dr["LastLoginTime"].ToString();
                    RowUser.LoginTimes = dr["LoginTimes"].ToString();
                    RowUser.UserName = dr["UserName"].ToString();

                   
                    //显示
                    if (IsColor)
                    { sb.Append("<tr class=\"odd\">"); }
                    else
                    { sb.Append("<tr>"); }
                    IsColor = !IsColor;

                    sb.Append("<td><input name=\"chk_ID\" type=\"checkbox\" id=\"chk_ID" + RowUser.ID + "\" value=\"" + RowUser.ID + "\" /></td>");//ID
                    sb.Append("<td>" + RowUser.ID + "</td>");//ID
                    sb.Append("<td>" + HttpUtility.HtmlEncode(RowUser.UserName) + "</td>");//用户名


                    // The name is JavaScript-encoded and then attribute-encoded because it sits in
                    // a JS string inside an onclick attribute; the delete link adds DelUserIDS to
                    // ThisUrl.
                    sb.Append("<td><a href=\"user_edit.aspx?ID=" + RowUser.ID + "\" class=\"an\">修改</a><a onclick=\"if(window.confirm('确定要删除用户[" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(RowUser.UserName)) + "]么？')){window.location.href='" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(ThisUrl + "&DelUserIDS=" + RowUser.ID)) + "'};\" class=\"an\">删除</a></td>");//操作

                    sb.Append("<td>" + HttpUtility.HtmlEncode(RowUser.LastLoginTime) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(RowUser.LastLoginIP) + "</td>");
                    sb.Append("<td>" + RowUser.LoginTimes + "</td>");
                    sb.Append("<td>" + RowUser.AddTime + "</td>");

                    sb.Append("</tr>");
                }
                else
                {
                    break;
                }
            }
            dr.Close();
            dr.Dispose();

            Comm.Dispose();


            //加入翻页功能
            sb.Append("<tr><td colspan=\"8\" class=\"pagination\">");
            CMS.Business.comm.PageSet PageS = new CMS.Business.comm.PageSet();
            // The search term is HTML-encoded, then URL-encoded into the links; "&amp;" is the
            // HTML form of & in the href.
            sb.Append(PageS.GetPagination(20, PageCount, Convert.ToInt32(NowPage), "个", "user_list.aspx?FindUserName=" + Server.UrlEncode(Server.HtmlEncode(FindUserName)) + "&amp;NowPage="));
            sb.Append("</td></tr>");
            //加入翻页功能 结束


            return sb.ToString();
        }
    }
}
