/*
 * Each request runs one step of a content-collection job and writes an HTML progress report as it
 * goes. First the ItemID and page values are read from the query string, and the job's settings
 * are loaded into CjItem. With numbered paging, one list page is collected per request, recorded
 * as the last collected page, and a script then reloads this page with the next number after three
 * seconds. Without numbered paging, the single configured list URL is collected once. SaveList
 * pulls article links from a list page and passes each one to SavePage, which extracts the
 * article's fields, follows any in-article paging and saves the result through CjItem.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using CMS.Business.xn.collect;
using rallarix.fun;
using System.Threading;

namespace WebUI.xn.collect
{
    public partial class collect_begin : System.Web.UI.Page
    {
        #region 变量
        /// <summary>
        /// Holds the page number from the query string as text, or "first" when that value is
        /// missing or not an integer.
        /// </summary>
        private string NowPage;//当前页数
        /// <summary>
        /// Carries the job's settings and the article currently being collected; SaveList and
        /// SavePage read its markers and set its fields.
        /// </summary>
        private CollectBegin CjItem;//采集项目
        #endregion

        #region 窗口初始化
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The page object is passed in so CjItem can work with the current request.
            CjItem = new CollectBegin(this.Page);

            // This must run before GetCollectItem, because it sets CjItem.id, which identifies the
            // job whose settings are loaded next.
            GetID();//获取采集项目

            CjItem.GetCollectItem();//获取采集方案

            #region 输出html
            Response.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            Response.Write("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            Response.Write("<head>");
            Response.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
            Response.Write("<title>正在采集中</title>");
            Response.Write("<link type=\"text/css\" rel=\"stylesheet\" href=\"../style/collect_begin.css\" />");
            Response.Write("</head>");
            Response.Write("<body>");
            Response.Write("<h1>当前正在采集["+HttpUtility.HtmlEncode(CjItem.ItemName)+"]</h1>");

            // Writes the body content between the opening heading and the closing tags.
            begin();

            Response.Write("</body>");
            Response.Write("</html>");
            Response.Flush();
            #endregion
        }
        #endregion

        #region 开始采集
        private void begin()
        {
            #region 判断第一页是不是采集过，计算当前采集页
            #region 采集第一页
            // A value of "1" means list pages are numbered from ListPaingIDLeft to
            // ListPaingIDRight; any other value means only ListUrl is collected.
            if (CjItem.ListPaingType == "1")
            {
                int PushChange;
                int IDLeft = Convert.ToInt32(CjItem.ListPaingIDLeft);
                int IDRight = Convert.ToInt32(CjItem.ListPaingIDRight);
                // To resume, the saved last page replaces the start bound. For example, with a
                // range of 1 to 10 and a saved page of 4, any requested page below 4 is treated as
                // finished.
                if (CjItem.LastCollectPage != "first")
                {
                    IDLeft = Convert.ToInt32(CjItem.LastCollectPage);
                }
                // With no usable page number in the request, collection starts at the start bound.
                if (NowPage == "first")
                {
                    NowPage = IDLeft.ToString();
                }
                string IDFormat;
                int n = Convert.ToInt32(NowPage);
                // In an ascending range, a number outside the range means the job is finished. For
                // a range of 1 to 10, page 11 stops the job and writes no redirect script.
                if (IDLeft < IDRight)
                {
                   
                    if (n < IDLeft || n > IDRight)
                    {
                        Response.Write("<h2>已经采集完毕！</h2>");
                       
                        return;
                    }
                    // A step of +1 walks upward through the range.
                    PushChange = 1;
                    // Padding width comes from the configured bound text, not from the parsed
                    // number, so leading zeros such as "001" are kept.
                    IDFormat = CjItem.ListPaingIDLeft;
                }
                else
                {
                    // A descending range, or one where both bounds are equal, is checked the other
                    // way. For a range of 10 to 1, page 0 or page 11 means the job is finished.
                    if (n > IDLeft || n < IDRight)
                    {
                        Response.Write("<h2>已经采集完毕！</h2>");
                        return;
                    }
                    PushChange = -1;
                    IDFormat = CjItem.ListPaingIDRight;
                }
                
                // Progress is saved before the list is fetched, so reloading after a failure
                // resumes on this same page.
                CjItem.LastCollectPage = NowPage;
                CjItem.SaveLastCollectPage();
                // The {$ID} placeholder is replaced with the padded number; for example, page "7"
                // with format "001" gives "007".
                string NowPageUrl = CjItem.ListPaingUrl.Replace("{$ID}", FormatInt(NowPage, IDFormat));
                Response.Write("<h2>当前采集第[" + NowPage + "]页 <a href=\"" + HttpUtility.HtmlAttributeEncode(NowPageUrl) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(NowPageUrl) + "</a><h2>");
                Response.Flush();
                SaveList(NowPageUrl);
                // Gives the number for the next request; the range check on that request decides
                // whether collection stops.
                n += PushChange;
            #endregion
                // The script counts ticks one second apart. Ticks 1 and 2 show 2 and 1 seconds
                // remaining, and tick 3 triggers the redirect.
                Response.Write("<h2>CPU休息3秒继续采集下一页...</h2>");
                Response.Write("<div id=\"s\"></div>");
                Response.Write("<script type=\"text/javascript\">\r\n");
                Response.Write("\tvar time = 3; //时间,秒\r\n");
                Response.Write("\tvar timer = null; //时间间隔ID\r\n");
                Response.Write("\tfunction Redirect()\r\n\r\n");
                Response.Write("\t{\r\n");               
                Response.Write("\t    clearInterval(timer);\r\n");
                // The next request carries the same ItemID and the next page number, so the job
                // continues one page per request.
                Response.Write("\t\twindow.location = \"collect_begin.aspx?ItemID=" + CjItem.id + "&page=" + n.ToString() + "\";\r\n");
                Response.Write("\t}\r\n");
                Response.Write("\tvar i = 1;\r\n");
                Response.Write("\tfunction dis()\r\n");
                Response.Write("\t{\r\n");
                Response.Write("\t    if(i>=time){Redirect();}\r\n");
                Response.Write("\t\telse{document.getElementById(\"s\").innerHTML = \"剩余\" + (time - i) + \"秒\";}\r\n");
                Response.Write("\t\ti++;\r\n");
                Response.Write("\t}\r\n");
                Response.Write("\ttimer=setInterval(\"dis()\", 1000);//显示时间\r\n");
                Response.Write("</script>\r\n");
            }
            else
            {
                // Single-list mode saves no page progress, so reloading collects the same list
                // again.
                SaveList(CjItem.ListUrl);
                Response.Write("<h2>就这一页，已经采集完毕了！</h2>");
            }
            #endregion
        }
        #endregion
        #region 格式化自动增减编号
        /// <summary>
        /// Pads only when the format starts with '0'. Parsing first removes any existing leading
        /// zeros, so "07" with format "0000" becomes "0007". A format such as "10" leaves the
        /// number unchanged, and longer numbers are never shortened.
        /// </summary>
        private string FormatInt(string n, string FormatStr)
        {
            if (FormatStr != null && FormatStr != "" && FormatStr[0] == '0')
            {
                n = Convert.ToString(Convert.ToInt32(n));
                if (n.Length < FormatStr.Length)
                {
                    while (n.Length < FormatStr.Length)
                    {
                        n = "0" + n;
                    }
                }
            }
            return n;
        }

        /// <summary>
        /// Only absolute http or https URLs become link targets; anything else links to "#". The
        /// visible link text is HTML-encoded separately by the callers.
        /// </summary>
        private static string LinkHref(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                return HttpUtility.HtmlAttributeEncode(url);
            }
            return "#";
        }
        #endregion

        #region 获取URL中的ID个页码
        /// <summary>
        /// Always returns true; a page value that is not an integer falls back to "first".
        /// </summary>
        private bool GetID()
        {
            CjItem.id = QueryStringSet.GetInt("ItemID");
            NowPage = QueryStringSet.GetString("page");
            if (!TextSet.IsInteger(NowPage))
            {
                NowPage = "first";
            }
            return true;
        }
        #endregion

        #region 采集某个ListURL的列表页
        /// <summary>
        /// Returns 1 when the list page is empty or cannot be fetched, and 2 when the list region
        /// between ListLeft and ListRight is empty. Otherwise it returns 0, even if individual
        /// articles fail.
        /// </summary>
        private int SaveList(string ListUrl)
        {
            string HtmlCodeList = Remote.GetHtmlCode(ListUrl, CjItem.Charset);
            HtmlCodeList = XhtmlSet.ReplaceEnter(HtmlCodeList);
            if (string.IsNullOrEmpty(HtmlCodeList))
            {
                Response.Write("获取整个列表页失败！请确定 列表页URL 是正确的，并且是可以访问的！<br />");
                return 1;
            }
            HtmlCodeList = TextSet.GetMidStr(HtmlCodeList, CjItem.ListLeft, CjItem.ListRight);
            if (string.IsNullOrEmpty(HtmlCodeList))
            {
                Response.Write("获取列表部分源码出错！<br />");
                return 2;
            }
            List<string> ListPageUrl = TextSet.GetAllMidUrlStr(HtmlCodeList, CjItem.PageUrlLeft, CjItem.PageUrlRight, ListUrl);
            for (int i = 0; i < ListPageUrl.Count; i++)
            {
                // Waits one second before each article fetch, spacing out requests to the remote
                // site.
                Thread.Sleep(1000);
                string u = ListPageUrl[i].ToString();

                // Catching each article's exception lets the remaining links still be collected,
                // and the error message is written to the report.
                try
                {
                    SavePage(u);
                }

                catch (Exception ex)
                {
                    Response.Write("采集<a href=\"" + LinkHref(u) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(u) + "</a> 失败！<br />------------<br />");
                    Response.Write(HttpUtility.HtmlEncode(ex.Message));
                    Response.Write("<br />------------<br />");
                }
            }
            return 0;
        }
        #endregion

        #region 采集某个PageUrl的具体页面，保存。
        /// <summary>
        /// Returns 1 when the page cannot be fetched, 2 when no title is found and 3 when no
        /// content is found. It returns 0 in every other case, including duplicates and a failed
        /// save.
        /// </summary>
        private int SavePage(string PageUrl)
        {
            // Stored on CjItem before the IsFirstCollectUrl and SaveArticle calls that come later
            // in this method.
            CjItem.CollectUrl = PageUrl;
            #region 获取Title和内容
            string Title;
            string Content;
            string Author;
            string Source;
            string AddTime;
            string HtmlCode = Remote.GetHtmlCode(PageUrl, CjItem.Charset);
            HtmlCode = XhtmlSet.ReplaceEnter(HtmlCode);
            if (string.IsNullOrEmpty(HtmlCode))
            {
                Response.Write("获取目标内容页失败！请确定 内容页URL 是正确的，并且是可以访问的！");
                return 1;
            }

            Title = TextSet.GetMidStr(HtmlCode, CjItem.TitleLeft, CjItem.TitleRight).Trim();
            Title = TextSet.HtmlCode2Text(Title);
            // The link is written before the title check, so a page without a title still appears
            // in the report.
            Response.Write("<a href=\"" + LinkHref(PageUrl) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Title) + "</a> ");
            // Set before IsFirstTitle runs, since that check is called on CjItem right after.
            CjItem.Title = Title;
            if (string.IsNullOrEmpty(Title))
            {
                Response.Write("<string>获取不到Title</string><br />");
                return 2;
            }
            #endregion
            if (CjItem.IsFirstCollectUrl())
            {
                bool b = true;
                // An IsHaveSameTitle value of "1" allows repeated titles; any other value requires
                // IsFirstTitle to pass.
                if (CjItem.IsHaveSameTitle != "1")
                {
                    if (!CjItem.IsFirstTitle())
                    {
                        b = false;
                    }
                }
                if (b)
                {

                    
                        #region 获取内容
                        // Holds the first page's content; any later pages are appended to it
                        // below.
                        Content = TextSet.GetMidStr(HtmlCode, CjItem.ContentLeft, CjItem.ContentRight).Trim();
                        if (string.IsNullOrEmpty(Content))
                        {
                            Response.Write("<string>获取不到内容</string><br />");
                            return 3;
                        }
                        #endregion

                        #region 获取其它信息
                        // A blank left marker means the field is not configured, so it becomes an
                        // empty string without searching the page.
                        if (CjItem.AuthorLeft != "")
                        {
                            Author = TextSet.GetMidStr(HtmlCode, CjItem.AuthorLeft, CjItem.AuthorRight);
                            if (Author != null)
                            {
                                Author = TextSet.HtmlCode2Text(Author.Trim());
                            }
                        }
                        else
                        {

                            Author = "";
                        }

                        if (CjItem.SourceLeft != "")
                        {
                            Source = TextSet.GetMidStr(HtmlCode, CjItem.SourceLeft, CjItem.SourceRight);
                            if (Source != null)
                            {
                                Source = TextSet.HtmlCode2Text(Source.Trim());
                            }
                        }
                        else
                        {
                            Source = "";
                        }

                        if (CjItem.AddTimeLeft != "")
                        {
                            AddTime = TextSet.GetMidStr(HtmlCode, CjItem.AddTimeLeft, CjItem.AddTimeRight);
                            if (AddTime != null)
                            {
                                AddTime = TextSet.HtmlCode2Text(AddTime.Trim());
                                // A parsed time is rewritten as yyyy-MM-dd HH:mm:ss. An
                                // unparseable or missing value becomes the current time in the
                                // default format.
                                try { AddTime = DateTime.Parse(AddTime).ToString("yyyy-MM-dd HH:mm:ss"); }
                                catch { AddTime = DateTime.Now.ToString(); }
                            }
                            else
                            {
                                AddTime = DateTime.Now.ToString();
                            }
                        }
                        else
                        {
                            AddTime = DateTime.Now.ToString();
                        }
                        #endregion



                        
                       

                        #region 分页内容
                        // When PagePaingType is "1", an article's content is spread over several
                        // pages whose links sit in the region between PagePaingLeft and
                        // PagePaingRight.
                        if (CjItem.PagePaingType == "1")
                        {
                            //内容部分代码获取
                            string HtmlCodePageContent = TextSet.GetMidStr(HtmlCode, CjItem.PagePaingLeft, CjItem.PagePaingRight);
                            if (!string.IsNullOrEmpty(HtmlCodePageContent))
                            {
                                List<string> ListPageContent = TextSet.GetAllMidUrlStr(HtmlCodePageContent, CjItem.PagePaingUrlLeft, CjItem.PagePaingUrlRight, PageUrl);
                                // Finds all page links by fetching the last known link, appending
                                // its pager region, and extracting links again from all pager HTML
                                // gathered so far. The loop stops when a fetch is empty or the
                                // link count no longer grows. For example, links to pages 2 and 3
                                // lead to fetching 3, which may reveal pages 4 and 5.
                                while (ListPageContent.Count > 0)
                                {
                                    string HtmlCodePageContent_List = Remote.GetHtmlCode(ListPageContent[(ListPageContent.Count - 1)].ToString(), CjItem.Charset);
                                    if (string.IsNullOrEmpty(HtmlCodePageContent_List))
                                    {
                                        break;
                                    }
                                    HtmlCodePageContent_List = XhtmlSet.ReplaceEnter(HtmlCodePageContent_List);
                                    HtmlCodePageContent += TextSet.GetMidStr(HtmlCodePageContent_List, CjItem.PagePaingLeft, CjItem.PagePaingRight);
                                    List<string> ListPageContent_List = TextSet.GetAllMidUrlStr(HtmlCodePageContent, CjItem.PagePaingUrlLeft, CjItem.PagePaingUrlRight, PageUrl);
                                    if (ListPageContent_List.Count <= ListPageContent.Count)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        ListPageContent = ListPageContent_List;
                                    }
                                }
                                // Each discovered page is fetched in list order, and its content
                                // region is appended to Content; pages with an empty region are
                                // skipped.
                                for (int i = 0; i < ListPageContent.Count; i++)
                                {
                                    string HtmlCodePageContent_All = Remote.GetHtmlCode(ListPageContent[i].ToString(), CjItem.Charset);
                                    HtmlCodePageContent_All = XhtmlSet.ReplaceEnter(HtmlCodePageContent_All);
                                    string ContentAll = TextSet.GetMidStr(HtmlCodePageContent_All, CjItem.ContentLeft, CjItem.ContentRight);
                                    if (!string.IsNullOrEmpty(ContentAll))
                                    {
                                        Content += ContentAll;
                                    }
                                }
                            }
                        }
                        #endregion

                        //加入数据库
                        CjItem.Content = Content;
                        // Converted again here even though Author and Source already went through
                        // HtmlCode2Text when they were found.
                        CjItem.Author = TextSet.HtmlCode2Text(Author);
                        CjItem.Source = TextSet.HtmlCode2Text(Source);
                        CjItem.AddTime = TextSet.HtmlCode2Text(AddTime);
                        // Content is formatted after all fields are set and before SaveArticle
                        // stores the article.
                        CjItem.FormatContent();//格式化采集内容
                        if (CjItem.SaveArticle())
                        {
                            // ImgNews is read as text and parsed; a positive value adds an
                            // images-saved note to the report.
                            if (Convert.ToInt32(CjItem.ImgNews) > 0)
                            {
                                Response.Write("(已存图片) ");
                            }
                          
                            Response.Write("<string>成功采集</string><br />");
                        }
                        else
                        {
                            Response.Write("<string>采集失败</string><br />");
                        }
                  
                }
                else
                {
                    Response.Write("<string>已经存在此Title</string><br />");
                }
            }
            else
            {
                // Reported when IsFirstCollectUrl rejects the URL; in that case no fields beyond
                // the title are extracted.
                Response.Write("<string>已经采集过此网址" + HttpUtility.HtmlEncode(PageUrl) + "</string><br />");
            }
            // Flushing after each article lets the browser show progress while the rest of the
            // list is still being collected.
            Response.Flush();

            return 0;
        }
        #endregion


    }
}
