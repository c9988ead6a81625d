/*
 * Turns one article into static HTML from a template. Do loads the article and its category row
 * into the instance fields, replaces each {$...$} label through ReplaceXNLabel, and then, when the
 * template holds a {*$...$*} block named contentwithpage, hands the result to SetContentWithPage,
 * which writes the file or files. GetPlace, GetNavigation and GetPreviousAndNext build breadcrumb,
 * sibling-category and neighbour-article HTML by querying through the caller's connection, one
 * reader at a time. The fields and the Page set by Do are shared state, so Do must run before any
 * other method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using CMS.Business;
using rallarix.fun;
using CMS.Business.comm;
using System.Web.UI;

namespace CMS.Business.xn.create
{
    public class read
    {
        /// <summary>
        /// Set by Do; used as the articleid label value and as the query parameter when finding
        /// neighbouring articles.
        /// </summary>
        string ArticleID;
        
        //一级栏目相关信息
        string SortCaption;
        /// <summary>
        /// Parent id of the article's category: GetPlace starts its climb from it, GetNavigation
        /// lists its children, and the parentid list keyword substitutes it.
        /// </summary>
        string SortParentID;
        /// <summary>
        /// Already resolved through Page.ResolveUrl; GetPlace uses it for the last breadcrumb link.
        /// </summary>
        string SortFolder;
        
        //文章相关信息
        string ArticleTitle;
        string ArticleContent;
        string ArticleAddTime;
        string ArticleUpdateTime;
        string ArticleAuthor;
        string ArticleSource;
        string ArticleAddUser;
        string ArticleSortID;
        string ArticleKeywords;
        string ArticleDescription;
        /// <summary>
        /// Resolved output path; Do creates its directory and SetContentWithPage writes to it, or
        /// to per-page variants of it for picture pages.
        /// </summary>
        string ArticleHtmlUrl;
        /// <summary>
        /// Comma-separated picture paths, split into pages by the pic mode of SetContentWithPage.
        /// </summary>
        string ArticleAllPicUrl;

        
        string WebIndexUrl;
        string Charset;

        string html_Index;
        /// <summary>
        /// Title suffix for picture pages after the first; its {N} is replaced by the page number.
        /// </summary>
        string html_PageNum;
        /// <summary>
        /// Text placed before the previous-article link; html_NextPian does the same for the next
        /// link, and html_Index is the breadcrumb home text.
        /// </summary>
        string html_PreviousPian;
        string html_NextPian;

        PageSet pageset;

        /// <summary>
        /// Set by Do; resolves ~-relative paths and is forwarded to the list builders in comm.
        /// </summary>
        Page page;

        /// <summary>
        /// Reads the site URL, charset and text pieces from configuration once per instance; Do
        /// resets every article field, so one instance can generate several articles.
        /// </summary>
        public read()
        {
            WebIndexUrl = Config.Web.WebIndexUrl;
            Charset = Config.Web.GetCharset();

            html_Index = Config.Local.Gethtml_Index();
            html_PageNum = Config.Local.Gethtml_PageNum();
            html_PreviousPian = Config.Local.Gethtml_PreviousPian();
            html_NextPian = Config.Local.Gethtml_NextPian();

            pageset = new PageSet();
        }

        /// <summary>
        /// 文章创建
        /// </summary>
        /// <param name="ArticleID"></param>
        /// <param name="Templet"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public int Do(string ArticleID, string Templet, ref SqlConnection conn, Page page)
        {
            // Returns 1 when no matching row exists and nothing is written, otherwise 0. conn must
            // already be open, since commands run on it directly. page is stored first because the
            // row read below resolves URLs with it.
            this.page = page;
            this.ArticleID = ArticleID;
            // Joins the article to its category, so an article whose SortID names no category also
            // counts as not found.
            string strSql = @"select top 1 xn_Article.Title as ArticleTitle,
xn_Article.Content as ArticleContent,
xn_Article.AddTime as ArticleAddTime,
xn_Article.UpdateTime as ArticleUpdateTime,
xn_Article.Author as ArticleAuthor,
xn_Article.Source as ArticleSource,
xn_Article.AddUser as ArticleAddUser,
xn_Article.SortID as ArticleSortID,
xn_Article.Keywords as ArticleKeywords,
xn_Article.Description as ArticleDescription,
xn_Article.HtmlUrl as ArticleHtmlUrl,
xn_Article.AllPicUrl as ArticleAllPicUrl,
xn_Sort.Caption as SortCaption,
xn_Sort.ParentID as SortParentID,
xn_Sort.Folder as SortFolder
from [xn_Article], [xn_Sort] where xn_Article.id=@ArticleID" +
" and xn_Sort.id=xn_Article.SortID";
            bool isHaveRecord;
            SqlCommand sqlComm = new SqlCommand(strSql, conn);
            // A null id is sent as DBNull, which equals no id in SQL, so Do then returns 1.
            sqlComm.Parameters.AddWithValue("@ArticleID", (object)ArticleID ?? DBNull.Value);
            SqlDataReader sqlDR = sqlComm.ExecuteReader();
            if (sqlDR.Read())
            {
                SortCaption = sqlDR["SortCaption"].ToString();
                SortParentID = sqlDR["SortParentID"].ToString();

                // ResolveUrl turns a "~/..." folder into a path from the server root, which the
                // builders then prefix with WebIndexUrl.
                SortFolder = page.ResolveUrl(sqlDR["SortFolder"].ToString());

                ArticleTitle = sqlDR["ArticleTitle"].ToString();
                ArticleContent = sqlDR["ArticleContent"].ToString();
                ArticleAddTime = sqlDR["ArticleAddTime"].ToString();
                ArticleUpdateTime = sqlDR["ArticleUpdateTime"].ToString();
                ArticleAuthor = sqlDR["ArticleAuthor"].ToString();
                ArticleSource = sqlDR["ArticleSource"].ToString();
                ArticleAddUser = sqlDR["ArticleAddUser"].ToString();
                ArticleSortID = sqlDR["ArticleSortID"].ToString();
                ArticleKeywords = sqlDR["ArticleKeywords"].ToString();
                ArticleDescription = sqlDR["ArticleDescription"].ToString();
                ArticleHtmlUrl = page.ResolveUrl(sqlDR["ArticleHtmlUrl"].ToString());
                ArticleAllPicUrl = sqlDR["ArticleAllPicUrl"].ToString();

                isHaveRecord = true;
            }
            else
            {
                isHaveRecord = false;
            }

            // Closed before any label is processed, because the helpers run their own commands on
            // this same connection and a SqlConnection normally allows one open reader at a time.
            sqlDR.Close();
            sqlDR.Dispose();
            sqlComm.Dispose();

            if (!isHaveRecord)
            {
                return 1;
            }

            string DirectoryPath_Article = FileSet.GetFilePath(ArticleHtmlUrl);//文章HTML文件所在的目录

            if (!string.IsNullOrEmpty(DirectoryPath_Article) && DirectoryPath_Article != "~")
            {
                FileSet.CreateDirectory(DirectoryPath_Article);
            }

            // Each label between {$ and $} is replaced everywhere it occurs. Labels ReplaceXNLabel
            // does not know come back wrapped in {$ $} again, so {$PageTitle$} survives here and
            // is filled later in SetContentWithPage.
            List<string> List_ReadXNLabel = TextSet.GetAllMidStr(Templet, "{$", "$}", false);
            for (int i = 0; i < List_ReadXNLabel.Count; i++)
            {
                Templet = Templet.Replace("{$" + List_ReadXNLabel[i].ToString() + "$}", ReplaceXNLabel(List_ReadXNLabel[i].ToString(), ref conn));
            }

            // Takes the inner text of a {*$...$*} block after the ordinary labels are replaced;
            // without such a block no file is written, yet Do still returns 0.
            strSql = TextSet.GetMidStr(Templet, "{*$", "$*}");
            if (!string.IsNullOrEmpty(strSql))
            {
                List_ReadXNLabel.Clear();
                // Label parts are used by position: [0] is the block name and [1] the paging type.
                List_ReadXNLabel = comm.GetXNLabel(strSql);
                if (List_ReadXNLabel[0].ToString().ToLower() == "contentwithpage")
                {
                    // The full marker, delimiters included, is passed so it can be replaced
                    // verbatim in each page; any other block name writes nothing.
                    SetContentWithPage(List_ReadXNLabel[1].ToString(), "{*$" + strSql + "$*}", Templet);
                }
            }

            return 0;
        }

       

        /// <summary>
        /// 读取指定的XN标签
        /// </summary>
        /// <param name="XNLable"></param>
        /// <returns></returns>
        string ReplaceXNLabel(string XNLable, ref SqlConnection conn)
        {
            // Maps one label to text. Simple names return a field loaded by Do; place, navigation,
            // previousandnext and the list names build HTML using conn; any other name returns the
            // label rewrapped in {$ $}, so the template keeps it. The name is lower-cased, so
            // matching ignores case.
            List<string> list_XNLabel = comm.GetXNLabel(XNLable);
            string Level1XNLabel = list_XNLabel[0].ToString().ToLower();
            switch (Level1XNLabel)
            {
                case "keywords":
                    XNLable = ArticleKeywords;
                    break;

                case "description":
                    XNLable = TextSet.HtmlCode2Text(ArticleDescription);
                    break;

                case "sortcaption":
                    XNLable = SortCaption;
                    break;

                case "place":
                    XNLable = GetPlace(ref conn);
                    break;

                case "navigation":
                    XNLable = GetNavigation(ref conn);
                    break;

                case "webindexurl":
                    XNLable = WebIndexUrl;
                    break;

                case "articleid":
                    XNLable = ArticleID;
                    break;

                case "title":
                    XNLable = ArticleTitle;
                    break;

                case "addtime":
                    XNLable = ArticleAddTime;
                    break;

                case "updatetime":
                    XNLable = ArticleUpdateTime;
                    break;

                case "author":
                    XNLable = ArticleAuthor;
                    break;

                case "source":
                    XNLable = ArticleSource;
                    break;

                case "adduser":
                    XNLable = ArticleAddUser;
                    break;

                case "getxhtx":
                    // Needs at least eleven parts; parts 1, 2 and 7 to 10 go through
                    // Convert.ToInt32, so a non-numeric part throws FormatException and a shorter
                    // label throws ArgumentOutOfRangeException, which ends the whole Do call.
                    XNLable = comm.GetXHTX(Convert.ToInt32(list_XNLabel[1]), Convert.ToInt32(list_XNLabel[2]), list_XNLabel[3].ToString(), list_XNLabel[4].ToString(), list_XNLabel[5].ToString(), list_XNLabel[6].ToString(), Convert.ToInt32(list_XNLabel[7]), Convert.ToInt32(list_XNLabel[8]), Convert.ToInt32(list_XNLabel[9]), Convert.ToInt32(list_XNLabel[10]), ref conn, page);
                    break;

                case "previousandnext":
                    XNLable = GetPreviousAndNext(ref conn);
                    break;

                case "getsortartlist":
                    // The keywords sortid and parentid in part 1 become the article's category id
                    // or that category's parent id, so one template serves every category; any
                    // other value is kept and must parse as an integer.
                    switch (list_XNLabel[1].ToString().ToLower())
                    {
                        case "sortid":
                            list_XNLabel[1] = ArticleSortID;
                            break;

                        case "parentid":
                            list_XNLabel[1] = SortParentID;
                            break;

                        default:
                            break;
                    }
                    int iXNLabelMun = list_XNLabel.Count;
                    // Only a label with exactly ten parts is rendered; with any other count
                    // XNLable still holds the label text without its braces, and that text
                    // replaces the label in the template.
                    switch (iXNLabelMun)
                    {
                        case 10:
                            XNLable = comm.GetSortArtList(Convert.ToInt32(list_XNLabel[1]), Convert.ToInt32(list_XNLabel[2]), list_XNLabel[3].ToString(), list_XNLabel[4].ToString(), list_XNLabel[5].ToString(), Convert.ToInt32(list_XNLabel[6]), list_XNLabel[7].ToString(), list_XNLabel[8].ToString(), list_XNLabel[9].ToString(), ref conn, page);
                            break;

                        default:
                            break;
                    }

                    break;

                case "getaboutartlist":
                    switch (list_XNLabel[1].ToString().ToLower())
                    {
                        case "sortid":
                            list_XNLabel[1] = ArticleSortID;
                            break;

                        case "parentid":
                            list_XNLabel[1] = SortParentID;
                            break;

                        default:
                            break;
                    }

                    int _iXNLabelMun = list_XNLabel.Count;
                    switch (_iXNLabelMun)
                    {
                        case 10:
                            // Same as getsortartlist, but also passes the current article's id and
                            // keywords.
                            XNLable = comm.GetAboutArtList(Convert.ToInt32(list_XNLabel[1]), Convert.ToInt32(list_XNLabel[2]), list_XNLabel[3].ToString(), list_XNLabel[4].ToString(), list_XNLabel[5].ToString(), Convert.ToInt32(list_XNLabel[6]), list_XNLabel[7].ToString(), list_XNLabel[8].ToString(), list_XNLabel[9].ToString(), ArticleID, ArticleKeywords, ref conn, page);
                            break;

                        default:
                            break;
                    }

                    break;

                default:
                    XNLable = "{$" + XNLable + "$}";
                    break;
            }

            return XNLable;
        }

        /// <summary>
        /// 创建分页显示的HTML文件
        /// </summary>
        /// <param name="Type"></param>
        /// <param name="XNLable"></param>
        /// <param name="TempletBak"></param>
        /// <returns></returns>
        int SetContentWithPage(string Type, string XNLable, string TempletBak)
        {
            // Writes the output. Type pic puts four pictures on each page and writes one file per
            // page; any other type writes one file with the article body. XNLable is the full
            // {*$...$*} marker, and TempletBak is copied afresh for each page. Always returns 0.
            Type = Type.ToLower();
            switch (Type)
            {
                case "pic":
                    // An empty picture list still splits into one empty entry, so it yields one
                    // page with one image whose src is ImgIndexUrl alone.
                    string[] arrArticleAllPicUrl = ArticleAllPicUrl.Split(',');

                    int iNumPerPage = 4;//每页显示4张图片
                    // Page count is the quotient rounded up: 10 pictures give 10 / 4 = 2, and
                    // since 2 * 4 is not 10 the count becomes 3.
                    int iPageCount = arrArticleAllPicUrl.Length / iNumPerPage;
                    if (iPageCount * iNumPerPage != arrArticleAllPicUrl.Length)
                    {
                        iPageCount++;
                    }
                    string PicPageHtml = "";
                    string PageTemplet;
                    int iCurrPage;
                    for (int i = 0; i < arrArticleAllPicUrl.Length; i += iNumPerPage)
                    {
                        PicPageHtml = "";
                        PageTemplet = TempletBak;
                        // Start indexes 0, 4, 8 give pages 1, 2, 3.
                        iCurrPage = i / iNumPerPage + 1;
                        if (iCurrPage > 1)
                        {
                            // Page 3 gets the title followed by html_PageNum with {N} replaced by
                            // 3; page 1 keeps the bare title.
                            PageTemplet = PageTemplet.Replace("{$PageTitle$}", ArticleTitle + html_PageNum.Replace("{N}", iCurrPage.ToString()));
                        }
                        else
                        {
                            PageTemplet = PageTemplet.Replace("{$PageTitle$}", ArticleTitle);
                        }
                        // The bound check lets the last page hold fewer pictures; with 10 pictures
                        // page 3 shows only indexes 8 and 9.
                        for (int j = i; j < i + iNumPerPage; j++)
                        {
                            if (j < arrArticleAllPicUrl.Length)
                            {
                                PicPageHtml = PicPageHtml + "<p><img src=\"" + Config.Img.ImgIndexUrl + arrArticleAllPicUrl[j] + "\" alt=\"" + ArticleTitle + "\" onmouseover=\"AutoSize(this)\" /><br />";
                                PicPageHtml = PicPageHtml + Config.Img.ImgIndexUrl + arrArticleAllPicUrl[j] + "<br />";
                                // Captions number pictures across the whole article from 1, so the
                                // ninth picture, on page 3, gets the title followed by 9.
                                PicPageHtml = PicPageHtml + ArticleTitle + Convert.ToString(j + 1) + "</p>";
                            }
                        }
                        // Pagination is added only when there is more than one page and links from
                        // the full article URL.
                        if (iPageCount > 1)
                        {
                            PicPageHtml = PicPageHtml + "<div id=\"pagination\">";
                            PicPageHtml = PicPageHtml + pageset.GetPaginationContent(1, iPageCount, iCurrPage, (WebIndexUrl + ArticleHtmlUrl));
                            PicPageHtml = PicPageHtml + "</div>";
                        }
                        PageTemplet = PageTemplet.Replace(XNLable, PicPageHtml);
                        // Each page goes to the path PageSet.GetHtmlUrlPage derives from
                        // ArticleHtmlUrl and its page number, in the configured charset.
                        FileSet.WriteTextFile(PageSet.GetHtmlUrlPage(ArticleHtmlUrl, iCurrPage), PageTemplet, Charset);

                    }               
                    break;

                default:
                    PageTemplet = TempletBak;
                    // Title and category caption are joined with no separator, e.g. "Hello" and
                    // "News" give "HelloNews".
                    PageTemplet = PageTemplet.Replace("{$PageTitle$}", ArticleTitle + SortCaption);
                    PageTemplet = PageTemplet.Replace(XNLable, ArticleContent);
                    FileSet.WriteTextFile(ArticleHtmlUrl, PageTemplet, Charset);
                    break;
            }

            return 0;
        }

        /// <summary>
        /// 读取本篇文章的上一篇, 下一篇
        /// </summary>
        /// <param name="conn"></param>
        string GetPreviousAndNext(ref SqlConnection conn)
        {
            // Links the neighbouring articles of the same category by id: previous has the largest
            // smaller id, next the smallest larger id. A missing neighbour leaves its part out, so
            // the result can be empty.
            string HtmlUrl;
            string Caption;

            string strPreviousAndNext = "";
            string strSql = "Select top 1 id, HtmlUrl, Title From [xn_Article] Where ID<@ArticleID and SortID=@ArticleSortID Order By id DESC";
            SqlCommand sqlCom = new SqlCommand(strSql, conn);
            sqlCom.Parameters.AddWithValue("@ArticleID", (object)ArticleID ?? DBNull.Value);
            sqlCom.Parameters.AddWithValue("@ArticleSortID", (object)ArticleSortID ?? DBNull.Value);
            SqlDataReader sqlDR = sqlCom.ExecuteReader();
            if (sqlDR.Read())
            {
                Caption = sqlDR["Title"].ToString();
                
                HtmlUrl = page.ResolveUrl(sqlDR["HtmlUrl"].ToString());

                strPreviousAndNext += html_PreviousPian;
                strPreviousAndNext += "<a href=\"" + WebIndexUrl + HtmlUrl + "\" target=\"_blank\">" + Caption + "</a> ";
            }
            sqlDR.Close();

            strSql = "Select top 1 id, HtmlUrl, Title From [xn_Article] Where ID>@ArticleID and SortID=@ArticleSortID Order By id ASC";
            // The same command and both parameters are reused; the first reader was closed above
            // so it can run again.
            sqlCom.CommandText = strSql;
            sqlDR = sqlCom.ExecuteReader();
            if (sqlDR.Read())
            {
                Caption = sqlDR["Title"].ToString();
                
                HtmlUrl = page.ResolveUrl(sqlDR["HtmlUrl"].ToString());

                strPreviousAndNext += html_NextPian;
                strPreviousAndNext += "<a href=\"" + WebIndexUrl + HtmlUrl + "\" target=\"_blank\">" + Caption + "</a>";
            }
            sqlDR.Close();

            sqlDR.Dispose();
            sqlCom.Dispose();

            return strPreviousAndNext;
        }

        /// <summary>
        /// 读取本篇文章当前的位置, 例:  首页 > 编程开发 > ASP.NET > 用户登录
        /// </summary>
        /// <param name="conn"></param>
        string GetPlace(ref SqlConnection conn)
        {
            string strPlace = "";//通过循环READ，于栏目名称＋URL＝返回值

            // Climbs from the category's parent toward the root with one query per level,
            // prepending each link so the trail reads top-down. The local SortCaption and
            // SortFolder hide the fields; the last link reads the fields through this.
            string TMPParentID = SortParentID;
            string SortCaption;
            string SortFolder;
            SqlCommand sqlComm = new SqlCommand();
            sqlComm.Connection = conn;
            SqlDataReader sqlDR;

            while (true)
            {
                sqlComm.CommandText = "Select Top 1 Caption, Folder, ParentID From [xn_Sort] Where id=@ParentID";
                sqlComm.Parameters.Clear();
                sqlComm.Parameters.AddWithValue("@ParentID", (object)TMPParentID ?? DBNull.Value);
                sqlDR = sqlComm.ExecuteReader();
                if (sqlDR.Read())
                {
                    SortCaption = sqlDR["Caption"].ToString();
                    SortFolder = page.ResolveUrl(sqlDR["Folder"].ToString());

                    TMPParentID = sqlDR["ParentID"].ToString();

                    sqlDR.Close();
                    // An ancestor whose own ParentID is below 1 ends the climb without being
                    // added: for A (parent 0) > B > C, with C the article's category, the result
                    // is Home > B > C > title. An empty or non-numeric ParentID throws
                    // FormatException.
                    if (Convert.ToInt32(TMPParentID) < 1)
                    {
                        break;
                    }

                    strPlace = "<a href=\"" + WebIndexUrl + SortFolder + "\" target=\"_blank\">" + SortCaption + "</a> &gt; " + strPlace;
                }
                else
                {
                    // When no category has the current id, the climb ends with the links gathered
                    // so far.
                    sqlDR.Close();
                    break;
                }
            }

            sqlDR.Dispose();
            sqlComm.Dispose();

            // The trail starts with a home link and ends with the article's own category link and
            // its unlinked title.
            string TMPArticlePlace = "<a href=\"" + WebIndexUrl + "\" target=\"_blank\">" + html_Index + "</a> &gt; ";

            TMPArticlePlace += strPlace;

            TMPArticlePlace += "<a href=\"" + WebIndexUrl + this.SortFolder + "\" target=\"_blank\">" + this.SortCaption + "</a>";
            TMPArticlePlace = TMPArticlePlace + " &gt; " + ArticleTitle;

            return TMPArticlePlace;
        }
                
        /// <summary>
        /// 读取当前栏目的导航条, 例:  首页 / 最新动态 / 栏目小窗口 / 联系我们
        /// </summary>
        /// <param name="conn"></param>
        string GetNavigation(ref SqlConnection conn)
        {
            // Lists every category sharing the article category's parent, so the category itself
            // and its siblings, as <li> links ordered by Pew; no rows give an empty string rather
            // than an empty <ul>.
            string strNavigationList = "";
            string Caption;
            string Folder;
            string strSql = "Select ID, Folder, Caption From [xn_Sort] Where ParentID=@SortParentID Order By Pew";
            SqlCommand sqlCom = new SqlCommand(strSql, conn);
            sqlCom.Parameters.AddWithValue("@SortParentID", (object)SortParentID ?? DBNull.Value);
            SqlDataReader sqlDR = sqlCom.ExecuteReader();
            while (sqlDR.Read())
            {
                Folder = page.ResolveUrl(sqlDR["Folder"].ToString());
                Caption = sqlDR["Caption"].ToString();

                strNavigationList = strNavigationList + "\t<li><a href=\"" + WebIndexUrl + Folder + "\" target=\"_blank\">" + Caption + "</a></li>\r\n";
            }
            sqlDR.Close();
            sqlDR.Dispose();
            sqlCom.Dispose();

            if (strNavigationList != "")
            {
                strNavigationList = "<ul>" + strNavigationList + "</ul>";
            }

            return strNavigationList;
        }



    }
}
