/*
 * Builds paged SQL queries and HTML pagination links. GetPageDataReader is static: it composes a
 * "top N" query that skips earlier pages with an ALL subquery and runs it on the caller's command.
 * The constructor loads four link labels from Local, and the three instance pagination builders
 * share them. The builders differ only in URL shape: a page number appended to a prefix, static
 * "p_N.html" files, or "_N" inserted before the file extension through GetHtmlUrlPage.
 */
using System;
using System.Data.SqlClient;
using rallarix.fun;
using CMS.Config;

namespace CMS.Business.comm
{
    public class PageSet
    {
        /// <summary>
        /// The four link labels are read once per instance and reused by every pagination builder.
        /// </summary>
        string html_Index;
        string html_Previous;
        string html_Next;
        string html_Last;
        public PageSet()
        {
            html_Index = Local.Gethtml_Index();
            html_Previous = Local.Gethtml_Previous();
            html_Next = Local.Gethtml_Next();
            html_Last = Local.Gethtml_Last();
        }

        /// <summary>
        /// 返回分页用的SQL查询记录集的命令
        /// </summary>
        /// <param name="pagesize">为页大小</param>
        /// <param name="pageindex">为页号</param>
        /// <param name="field">为要返回的字段列表</param>
        /// <param name="tablename">为表名</param>
        /// <param name="orderfield">为排序用的字段名</param>
        /// <param name="taxis">true=升序,false=降序</param>
        /// <param name="condition">condition为SQL查询的条件，如果没有条件传入""</param>
        /// <param name="comm">SqlCommand实例</param>
        /// <returns>包含SQL查询记录集的SqlDataReader实例</returns>
        public static SqlDataReader GetPageDataReader(int pagesize, int pageindex, string field, string tablename, string orderfield, bool taxis, string condition, ref SqlCommand comm)
        {
            string tax;
            tax = (taxis) ? "asc" : "desc";
            string mystring;
            if (pageindex == 1)
            {
                if (condition == "")
                {
                    mystring = "select top " + pagesize + " " + field + " from " + tablename + " order by " + orderfield + " " + tax;
                }
                else
                {
                    mystring = "select top " + pagesize + " " + field + " from " + tablename + " where " + condition + " order by " + orderfield + " " + tax;
                }
            }
            else
            {
                // From page 2 on, pageindex is reused as the number of rows to skip. Pagesize 10
                // and page 3 give 20, so the query returns the top 10 rows whose orderfield lies
                // beyond every one of the first 20 values.
                pageindex = (pageindex - 1) * pagesize;
                if (condition == "")
                {
                    if (taxis)
                    {
                        // Ascending order needs values greater than all skipped ones, and
                        // descending order needs values less than all of them. Orderfield values
                        // must be distinct, since a row equal to a skipped value fails the strict
                        // test and is left off every page.
                        mystring = "select top " + pagesize + " " + field + " from " + tablename + " where " + orderfield + ">all(select top " + pageindex + " " + orderfield + " from " + tablename + " order by " + orderfield + " " + tax + ") order by " + orderfield + " " + tax;
                    }
                    else
                    {
                        mystring = "select top " + pagesize + " " + field + " from " + tablename + " where " + orderfield + "<all(select top " + pageindex + " " + orderfield + " from " + tablename + " order by " + orderfield + " " + tax + ") order by " + orderfield + " " + tax;
                    }
                }
                else
                {
                    if (taxis)
                    {
                        // The condition is repeated in the subquery so the skipped rows come from
                        // the same filtered set as the page.
                        mystring = "select top " + pagesize + " " + field + " from " + tablename + " where " + condition + " and " + orderfield + ">all(select top " + pageindex + " " + orderfield + " from " + tablename + " where " + condition + " order by " + orderfield + " " + tax + ") order by " + orderfield + " " + tax;
                    }
                    else
                    {
                        mystring = "select top " + pagesize + " " + field + " from " + tablename + " where " + condition + " and " + orderfield + "<all(select top " + pageindex + " " + orderfield + " from " + tablename + " where " + condition + " order by " + orderfield + " " + tax + ") order by " + orderfield + " " + tax;
                    }
                }
            }
            comm.CommandText = mystring;
			// The reader is returned open on the caller's command, whose connection must already
			// be open; the caller closes it.
			return comm.ExecuteReader();
        }

        public string GetPagination(int OneCount, int MaxPage, int NowPage, string Unit, string Url)
        {
            // Delegates with a window of 20 numbered page links.
            return GetPagination(OneCount, MaxPage, NowPage, Unit, Url, 20);
        }

        /// <summary>
        /// 得到分页样式
        /// </summary>
        /// <param name="OneCount">实例指定为每页显示的条数</param>
        /// <param name="MaxPage">为最大页数</param>
        /// <param name="NowPage">为当前页数</param>
        /// <param name="Unit">为要传到URL中的变量名</param>
        /// <param name="Url">实例指定为本页URL</param>
        /// <returns>返回构造的分页字符串</returns>
        public string GetPagination(int OneCount, int MaxPage, int NowPage, string Unit, string Url, int MaxOtherPageCount)
        {
            string str;
            // Url is a prefix that the page number is appended to, so "list.aspx?page=" becomes
            // "list.aspx?page=1". First and last links are emitted even when already on those
            // pages.
            str = "<a href=\"" + Url + "1\">"+html_Index+"</a> ";
            if (NowPage >= 2)
            {
                str = str + "<a href=\"" + Url + Convert.ToString(NowPage - 1) + "\">"+html_Previous+"</a> ";
            }
            if (NowPage < MaxPage)
            {
                str = str + "<a href=\"" + Url + Convert.ToString(NowPage + 1) + "\">"+html_Next+"</a> ";
            }
            str = str + "<a href=\"" + Url + Convert.ToString(MaxPage) + "\">"+html_Last+"</a> ";
            // The window starts half of MaxOtherPageCount before NowPage, clamped to 1, and ends
            // MaxOtherPageCount later, clamped to MaxPage. NowPage 15 with 20 gives pages 5 to 25,
            // which is 21 numbers.
            int startPage = NowPage - MaxOtherPageCount / 2 < 1 ? 1 : NowPage - MaxOtherPageCount / 2;
            int endPage = startPage + MaxOtherPageCount;
            endPage = endPage > MaxPage ? MaxPage : endPage;
            for (; startPage <= endPage; startPage++)
            {
                if (startPage != NowPage)
                {
                    str += " <a href=\"" + Url;
                    str += Convert.ToString(startPage);
                    str += "\">" + Convert.ToString(startPage) + "</a>";
                }
                else
                {
                    // The current page is shown bold, without a link.
                    str += " <strong>" + Convert.ToString(startPage) + "</strong>";
                }
            }
            return str;
        }
        /// <summary>
        /// 得到分页样式
        /// </summary>
        /// <param name="OneCount">实例指定为每页显示的条数</param>
        /// <param name="MaxPage">为最大页数</param>
        /// <param name="NowPage">为当前页数</param>
        /// <param name="Url">实例指定为本页URL</param>
        /// <returns>返回构造的分页字符串</returns>
        public string GetPaginationHtml(int OneCount, int MaxPage, int NowPage, string Url, int MaxOtherPageCount = 20)
        {
            string str;
            // Page 1 is Url itself and every later page is Url plus "p_N.html", so with Url
            // "/news/" page 3 is "/news/p_3.html".
            str = "<a href=\"" + Url + "\">"+html_Index+"</a> ";
            if (NowPage > 2)
            {
                str = str + "<a href=\"" + Url + "p_"+Convert.ToString(NowPage - 1)+".html\">" + html_Previous + "</a> ";
            }
            else if (NowPage == 2)
            {
                // For page 2 the previous page is page 1, which has no p_ file name.
                str = str + "<a href=\"" + Url + "\">" + html_Previous + "</a> ";
            }
            if (NowPage < MaxPage)
            {
                str = str + "<a href=\"" + Url + "p_" + Convert.ToString(NowPage + 1) + ".html\">" + html_Next + "</a> ";
            }
            // A single-page list points its last link at Url itself.
            str = str + "<a href=\"" + Url + (MaxPage != 1 ? "p_" + Convert.ToString(MaxPage) + ".html" : "") + "\">" + html_Last + "</a>";
            int startPage = NowPage - MaxOtherPageCount / 2 < 1 ? 1 : NowPage - MaxOtherPageCount / 2;
            int endPage = startPage + MaxOtherPageCount;
            endPage = endPage > MaxPage ? MaxPage : endPage;
            for (; startPage <= endPage; startPage++)
            {
                if (startPage != NowPage)
                {
                    str += " <a href=\"" + Url;
                    // The numbered link for page 1 is also the plain Url.
                    if(startPage!=1)
                        str+="p_" + startPage.ToString()+".html";
                    str +=  "\">" + startPage.ToString() + "</a>";
                }
                else
                {
                    str += " <strong>" + startPage.ToString() + "</strong>";
                }
            }
            return str;
        }

        /// <summary>
        /// 得到分页样式
        /// </summary>
        /// <param name="OneCount">实例指定为每页显示的条数</param>
        /// <param name="MaxPage">为最大页数</param>
        /// <param name="NowPage">为当前页数</param>
        /// <param name="Url">实例指定为本页URL</param>
        /// <returns>返回构造的分页字符串</returns>
        public string GetPaginationContent(int OneCount, int MaxPage, int NowPage, string Url)
        {
            string str;
            str = "<a href=\"" + Url + "\">"+html_Index+"</a> ";
            if (NowPage > 1)
            {
                str = str + "<a href=\"" + GetHtmlUrlPage(Url, NowPage - 1) + "\">" + html_Previous + "</a> ";
            }
            if (NowPage < MaxPage)
            {
                str = str + "<a href=\"" + GetHtmlUrlPage(Url, NowPage + 1) + "\">" + html_Next + "</a> ";
            }
            str = str + "<a href=\"" + GetHtmlUrlPage(Url, MaxPage) + "\">" +html_Last+ "</a>";
            // The window here is fixed: up to four pages before NowPage and eight after the start,
            // clamped to MaxPage. NowPage 10 with MaxPage 12 gives pages 6 to 12.
            int startPage = NowPage - 4 < 1 ? 1 : NowPage - 4;
            int endPage = startPage + 8;
            endPage = endPage > MaxPage ? MaxPage : endPage;
            for (; startPage <= endPage; startPage++)
            {
                if (startPage != NowPage)
                {
                    str += " <a href=\"";
                    str += GetHtmlUrlPage(Url, startPage);
                    str += "\">" + startPage.ToString() + "</a>";
                }
                else
                {
                    str += " <strong>" + startPage.ToString() + "</strong>";
                }
            }
            return str;
        }
        public static string GetHtmlUrlPage(string s, int page)
        {
            // Page 1 keeps the address unchanged. Later pages insert "_N" before the last dot, so
            // "a/news.html" with 3 gives "a/news_3.html".
            if (page > 1)
            {
                int k = s.LastIndexOf('.');
                // With no dot there is nowhere to insert the number, so an empty string is
                // returned and the link gets an empty href.
                if (k < 0) return "";
                s = s.Insert(k, "_" + page.ToString());
            }
            return s;
        }
    }
}
