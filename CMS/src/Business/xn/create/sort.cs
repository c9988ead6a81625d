/*
 * Generates static HTML pages for one sort record from a template. Do must be called first. It
 * stores the page and SortID, loads the sort row into fields that the other methods read, and
 * resolves each {$…$} label through ReplaceXNLabel, which calls GetPlace, GetNavigation or helpers
 * on comm. A {*$…$*} block labelled sortwithpage with 13 parts is filled by SetSortArtWithPage,
 * which writes index.html and possibly numbered pages; without such a block the template goes
 * straight to index.html. All queries share the caller's already-open SqlConnection, and each
 * reader is closed before the next command runs on it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI;

namespace CMS.Business.xn.create
{
    /// <summary>
    /// 栏目
    /// </summary>
    public class sort
    {
        /// <summary>
        /// 栏目ID
        /// </summary>
        private string SortID;
        /// <summary>
        /// 栏目标题
        /// </summary>
        private string SortTitle;
        /// <summary>
        /// 栏目路径
        /// </summary>
        private string SortFolder;
        /// <summary>
        /// 栏目名称
        /// </summary>
        private string SortCaption;
        /// <summary>
        /// 父栏目ID
        /// </summary>
        private string SortParentID;
        /// <summary>
        /// 关键词
        /// </summary>
        private string Keywords;
        /// <summary>
        /// 描述
        /// </summary>
        private string Description;
        /// <summary>
        /// 站点首页地址
        /// </summary>
        private string WebIndexUrl;
        /// <summary>
        /// 编码
        /// </summary>
        private string Charset;
        /// <summary>
        /// 子栏目数
        /// </summary>
        private int SortChildCount;
        /// <summary>
        /// 主页
        /// </summary>
        private string html_Index;
        /// <summary>
        /// 页码
        /// </summary>
        private string html_PageNum;
        /// <summary>
        /// 分页设置对象
        /// </summary>
        private CMS.Business.comm.PageSet pageset;
        /// <summary>
        /// 当前页面
        /// </summary>
        private Page page;

        /// <summary>
        /// 栏目构造函数
        /// </summary>
        public sort()
        {
            // Site settings are read once per instance and reused for every page and link this
            // object writes.
            WebIndexUrl = Config.Web.WebIndexUrl;
            Charset = Config.Web.GetCharset();

            html_Index = Config.Local.Gethtml_Index();
            html_PageNum = Config.Local.Gethtml_PageNum();

            pageset = new CMS.Business.comm.PageSet();
        }

        /// <summary>
        /// 栏目页面生成处理方法
        /// </summary>
        /// <param name="SortID">栏目ID</param>
        /// <param name="Templet">栏目模版内容</param>
        /// <param name="conn">数据库链接</param>
        /// <returns></returns>
        public int Do(string SortID, string Templet, ref SqlConnection conn, Page page)
        {
            // page and SortID are kept in fields because ReplaceXNLabel, GetPlace, GetNavigation
            // and SetSortArtWithPage read them instead of taking parameters, so those methods rely
            // on Do having set them first.
            this.page = page;
            this.SortID = SortID;

            string SqlStr;

            // The ID is bound as a parameter, and top 1 means only the first matching row fills
            // the fields.
            SqlStr = "select top 1 Title, Caption, Folder, ParentID, Keywords, Description, ChildCount from [xn_Sort] where ID=@SortID";
            bool IsOpen;
            SqlCommand SqlComm = new SqlCommand(SqlStr, conn);
            SqlComm.Parameters.AddWithValue("@SortID", SortID);
            SqlDataReader SqlReader = SqlComm.ExecuteReader();
            if (SqlReader.Read())
            {
                SortTitle = SqlReader["Title"].ToString();
                SortCaption = SqlReader["Caption"].ToString();
                SortFolder = SqlReader["Folder"].ToString();
                SortParentID = SqlReader["ParentID"].ToString();
                Keywords = SqlReader["Keywords"].ToString();
                Description = SqlReader["Description"].ToString();
                SortChildCount = Convert.ToInt32(SqlReader["ChildCount"]);
                IsOpen = true;

                // The folder is turned into an application-relative URL through the page, and that
                // resolved value serves both as the output directory and as the link base.
                SortFolder = page.ResolveUrl(SortFolder);
            }
            else
            {
                IsOpen = false;
            }
            // The reader and command are released before label replacement, which runs further
            // queries on the same connection.
            SqlReader.Close();
            SqlReader.Dispose();
            SqlComm.Dispose();

            // An unknown ID returns 1 before any template work, so no folder or file is created.
            if (!IsOpen) { return 1; }

            // Each substring found between {$ and $} is resolved once and every occurrence is
            // replaced together. Labels ReplaceXNLabel does not know come back wrapped again, so
            // {$PageTitle$} and {$Pagination$} survive for the later steps that fill them.
            List<string> XNLable = rallarix.fun.TextSet.GetAllMidStr(Templet, "{$", "$}", false);
            for (Int32 i = 0; i < XNLable.Count; i++)
            {
                Templet = Templet.Replace("{$" + XNLable[i].ToString() + "$}", ReplaceXNLabel(XNLable[i].ToString(), ref conn));
            }

            // The output folder is created before any of the WriteTextFile calls below.
            rallarix.fun.FileSet.CreateDirectory(SortFolder);

            // Only the first {*$ … $*} block is taken, and its full text with delimiters is the
            // string later replaced by the generated list.
            string SortArtStr = rallarix.fun.TextSet.GetMidStr(Templet, "{*$", "$*}");
            if (!string.IsNullOrEmpty(SortArtStr))
            {
                XNLable.Clear();
                XNLable = comm.GetXNLabel(SortArtStr);

                // The block is handled only when its name is sortwithpage and it has 13 parts: the
                // name plus 12 arguments, passed in order as OneCount, Where, Order,
                // ContentLength, PageType, MaxOtherPageCount, the two outer wrappers, the odd,
                // even and closing fragments, and the item template. Any other block writes no
                // page, Do still returns 0, and the result of SetSortArtWithPage is not checked.
                if (XNLable[0].ToString().ToLower() == "sortwithpage")
                {
                    Int32 XNArgCount = XNLable.Count;
                    if (XNArgCount == 13)
                    {
                        SetSortArtWithPage(Convert.ToInt32(XNLable[1]), XNLable[2].ToString(), XNLable[3].ToString(), Convert.ToInt32(XNLable[4]), Convert.ToInt32(XNLable[5]), Convert.ToInt32(XNLable[6]), XNLable[7].ToString(), XNLable[8].ToString(), XNLable[9].ToString(), XNLable[10].ToString(), XNLable[11].ToString(), XNLable[12].ToString(), "{*$" + SortArtStr + "$*}", Templet, ref conn);
                    }
                }
            }
            else
            {
                // With no list block the page only gets its title, and any {$Pagination$} label
                // stays in the output as it is.
                Templet = Templet.Replace("{$PageTitle$}", SortTitle);
                rallarix.fun.FileSet.WriteTextFile(SortFolder + "/index.html", Templet, Charset);
            }

            // 0 is returned whenever the sort row exists, whether or not a file was written.
            return 0;
        }


        /// <summary>
        /// 识别模板中的标签，并且替换对应文本
        /// </summary>
        /// <param name="XNLable">标签</param>
        /// <param name="conn">数据库链接</param>
        /// <returns></returns>
        private string ReplaceXNLabel(string XNLable, ref SqlConnection conn)
        {
            // comm.GetXNLabel splits the label text. Item 0 names the label and is matched without
            // case; the rest are arguments, converted by position with Convert.ToInt32 or
            // ToString.
            List<string> XNLabelList = comm.GetXNLabel(XNLable);
            switch (XNLabelList[0].ToString().ToLower())
            {
                case "keywords":
                    XNLable = Keywords;
                    break;

                case "description":
                    XNLable = Description;
                    break;

                case "webindexurl":
                    XNLable = WebIndexUrl;
                    break;

                case "sortcaption":
                    XNLable = SortCaption;
                    break;

                // getxhtx needs at least 11 items: indices 1, 2 and 7 to 10 become integers, and 3
                // to 6 stay strings.
                case "getxhtx":
                    XNLable = comm.GetXHTX(Convert.ToInt32(XNLabelList[1]),
                                       Convert.ToInt32(XNLabelList[2]),
                                       XNLabelList[3].ToString(),
                                       XNLabelList[4].ToString(),
                                       XNLabelList[5].ToString(),
                                       XNLabelList[6].ToString(),
                                       Convert.ToInt32(XNLabelList[7]),
                                       Convert.ToInt32(XNLabelList[8]),
                                       Convert.ToInt32(XNLabelList[9]),
                                       Convert.ToInt32(XNLabelList[10]),
                                       ref conn, page);
                    break;

                case "place":
                    // place takes either no arguments, which uses the defaults of the short
                    // overload, or three: the separator, whether the current sort is linked, and
                    // whether the home link leads. With any other count the label's inner text is
                    // returned as it stands.
                    switch (XNLabelList.Count)
                    {
                        case 1:
                            XNLable = GetPlace(ref conn);
                            break;

                        case 4:
                            XNLable = GetPlace(XNLabelList[1].ToString(), Convert.ToBoolean(XNLabelList[2]), Convert.ToBoolean(XNLabelList[3]), ref conn);
                            break;
                    }
                    break;

                case "navigation":
                    XNLable = GetNavigation(ref conn);
                    break;

                case "getsortartlist":
                    // The first argument may be the word sortid or parentid, which is swapped for
                    // the current sort's ID or parent ID before the integer conversion. For
                    // example, parentid with SortParentID 3 becomes 3.
                    switch (XNLabelList[1].ToString().ToLower())
                    {
                        case "sortid":
                            XNLabelList[1] = SortID;
                            break;

                        case "parentid":
                            XNLabelList[1] = SortParentID;
                            break;
                    }

                    //标签参数的个数
                    int ArgCount = XNLabelList.Count;
                    // Only exactly 10 items produce a list. With any other count the result is the
                    // unchanged inner label text.
                    if (ArgCount == 10)
                    {
                        XNLable = comm.GetSortArtList(Convert.ToInt32(XNLabelList[1]),
                                           Convert.ToInt32(XNLabelList[2]),
                                           XNLabelList[3].ToString(),
                                           XNLabelList[4].ToString(),
                                           XNLabelList[5].ToString(),
                                           Convert.ToInt32(XNLabelList[6]),
                                           XNLabelList[7].ToString(),
                                           XNLabelList[8].ToString(),
                                           XNLabelList[9].ToString(),
                                           ref conn, page);
                    }
                    break;

                default:
                    // Unknown labels are rebuilt with their delimiters, so the Replace in Do
                    // changes nothing and later steps can still find them.
                    XNLable = "{$" + XNLable + "$}";
                    break;
            }

            return XNLable;
        }

        /// <summary>
        /// 分页方式的栏目文章生成方法
        /// </summary>
        /// <param name="OneCount">摘要数</param>
        /// <param name="Where">设置文章查询条件</param>
        /// <param name="Order">文章排序依据</param>
        /// <param name="MaxOtherPageCount">其他页数</param>
        /// <param name="ContentLength">文章内容显示长度</param>
        /// <param name="PageType">分页类型</param>
        /// <param name="TempBigL">模板大标签左</param>
        /// <param name="TempBigR">模板大标签右</param>
        /// <param name="TempJiShu">奇数</param>
        /// <param name="TempOuShu">偶数</param>
        /// <param name="TempJiOuJieShu">奇偶共同结束</param>
        /// <param name="TempXHT">模板小标签</param>
        /// <param name="XNLable">要替换的自定义标签</param>
        /// <param name="TempletBak">原始模板内容</param>
        /// <param name="conn">数据库链接</param>
        /// <returns>成功返回0，否则返回1</returns>
        private int SetSortArtWithPage(int OneCount, string Where, string Order, int ContentLength, int PageType, int MaxOtherPageCount, string TempBigL, string TempBigR, string TempJiShu, string TempOuShu, string TempJiOuJieShu, string TempXHT, string XNLable, string TempletBak, ref SqlConnection conn)
        {
            int ArticleCount = 0;
            string ThisSortIDArg = "";
            bool IsGetSortChild = true;
            #region 设置"ThisSortIDArg"和"IsGetSortChild"
            // A sort with children gets a single page listing articles per child. A sort without
            // children gets its own articles split over numbered pages, and only that case needs
            // ThisSortIDArg, which binds to the @SortID parameter.
            if (SortChildCount > 0)//如果子栏目数大于0
            {
                IsGetSortChild = true;//获取子类别文章
            }
            else
            {
                ThisSortIDArg = "=@SortID";
                IsGetSortChild = false;//正常显示
            }
            #endregion

            bool issc = false;
            #region 设置"issc"
            // Each flag records whether the item template uses a placeholder, so the matching
            // column is read, converted and substituted only when it would appear.
            if (TempXHT.IndexOf("{#Caption#}") > -1)
            {
                issc = true;
            }
            #endregion

            bool isImg = false;
            #region 设置"isImg"
            if (TempXHT.IndexOf("{#PicUrl#}") > -1)
            {
                isImg = true;
            }
            #endregion

            bool isContent = false;
            #region 设置"isContent"
            if (TempXHT.IndexOf("{#Content#}") > -1)
            {
                isContent = true;
            }
            #endregion

            bool isDescription = false;

            #region 设置"isDescription"
            if (TempXHT.IndexOf("{#Description#}") > -1)
            {
                isDescription = true;
            }
            #endregion

            string MyIndex = "";

            string Title = "";

            string SortCaption = "";
            string Folder = "";

            string NewsUrl = "";
            string Content = "";
            string PicUrl = "";
            string ItemHtml = "";
            Int32 xn_ImgNews = 0;
            string PubDate = "";
            string UpdDate = "";
            string Description = "";

            string FinishIndex = "";
            string FileName = "";

            string SqlStr;
            // One command object serves every query below. @SortID is added once and stays bound
            // to the current sort even when a query text does not use it.
            SqlCommand SqlComm = new SqlCommand();
            SqlComm.Connection = conn;
            SqlComm.Parameters.AddWithValue("@SortID", SortID);
            SqlDataReader SqlReader = null;

            #region 当栏目有下级栏目时
            if (IsGetSortChild)
            {
                // The whole list goes onto a single index.html, so the pagination label is
                // emptied.
                FinishIndex = TempletBak;
                FinishIndex = FinishIndex.Replace("{$PageTitle$}", SortTitle);

                //替换分页标签
                FinishIndex = FinishIndex.Replace("{$Pagination$}", "");

                string ReturnArticleStr = "";

                List<string> OtherSortIDList = new List<string>();
                List<string> OtherSortCaptionList = new List<string>();
                List<string> OtherSortFolderList = new List<string>();

                // Child rows are gathered into lists first because this reader must be closed
                // before the per-child article queries run on the connection.
                SqlStr = "select id, Caption, Folder from [xn_Sort] where ParentID=@SortID Order By Pew ASC";
                SqlComm.CommandText = SqlStr;
                SqlReader = SqlComm.ExecuteReader();
                while (SqlReader.Read())
                {
                    OtherSortIDList.Add(SqlReader["id"].ToString());
                    OtherSortCaptionList.Add(SqlReader["Caption"].ToString());
                    OtherSortFolderList.Add(page.ResolveUrl(SqlReader["Folder"].ToString()));
                }
                SqlReader.Close();

                int i = 0;
                for (int j = 0; j < OtherSortIDList.Count; j++)
                {
                    // The string from GetMySort has its first character dropped. If what remains
                    // holds a comma, it means several IDs: for example 5,7 becomes " in (5,7)",
                    // while 5 becomes "=5".
                    string OtherSortID = CMS.Business.comm.SortSet.GetMySort(OtherSortIDList[j].ToString()).Substring(1);

                    #region 当栏目包含子栏目时
                    if (OtherSortID.IndexOf(',') > 0)
                    {
                        OtherSortID = " in (" + OtherSortID + ")";
                    }
                    else
                    {
                        OtherSortID = "=" + OtherSortID;
                    }
                    #endregion

                    MyIndex = "";

                    // Each child gets at most OneCount visible articles, joined to xn_Sort for
                    // caption and folder. Where and Order from the block are appended into the SQL
                    // text as given.
                    SqlStr = "Select top " + OneCount + " xn_Article.HtmlUrl, xn_Article.Title, xn_Article.PicUrl, xn_Article.ImgNews, xn_Article.Content, xn_Article.AddTime, xn_Article.UpdateTime, xn_Article.Description, xn_Sort.Caption, xn_Sort.Folder From [xn_Article], [xn_Sort] Where xn_Article.Hide=0 and xn_Article.SortID" + OtherSortID + " and xn_Sort.ID=xn_Article.SortID";
                    if (Where != "")
                    {
                        SqlStr = SqlStr + " and " + Where;
                    }
                    SqlStr = SqlStr + " Order By xn_Article." + Order;
                    SqlComm.CommandText = SqlStr;
                    SqlReader = SqlComm.ExecuteReader();
                    // Rows pick wrappers by position: odd positions get TempJiShu and even ones
                    // TempOuShu, and each item ends with TempJiOuJieShu. Three rows give Ji, item,
                    // end, Ou, item, end, Ji, item, end. Breaking on a failed Read handles
                    // children with fewer rows.
                    for (i = 1; i <= OneCount; i++)
                    {
                        if (!SqlReader.Read()) { break; }

                        Title = SqlReader["Title"].ToString();
                        NewsUrl = page.ResolveUrl(SqlReader["HtmlUrl"].ToString());
                        UpdDate = Convert.ToDateTime(SqlReader["UpdateTime"]).ToString("yyyy-MM-dd");
                        PubDate = Convert.ToDateTime(SqlReader["AddTime"]).ToString("yyyy-MM-dd");

                        // The caption and folder here belong to the article's own sort, which may
                        // sit below the child being listed.
                        if (issc)
                        {
                            SortCaption = SqlReader["Caption"].ToString();
                            Folder = page.ResolveUrl(SqlReader["Folder"].ToString());
                        }

                        if (isImg)
                        {
                            xn_ImgNews = Convert.ToInt32(SqlReader["ImgNews"]);
                            PicUrl = SqlReader["PicUrl"].ToString();
                        }

                        if (isContent)
                        {
                            Content = SqlReader["Content"].ToString();
                            //去掉HTML代码
                            Content = rallarix.fun.TextSet.HtmlCode2Text(Content, ContentLength);
                        }

                        if (isDescription)
                        {
                            Description = SqlReader["Description"].ToString();
                        }


                        if (i % 2 == 0)
                        {
                            MyIndex += TempOuShu;
                        }
                        else
                        {
                            MyIndex += TempJiShu;
                        }

                        // Each item starts from a fresh copy of TempXHT. Title, both dates and the
                        // article link, prefixed with WebIndexUrl, are always filled.
                        ItemHtml = TempXHT;
                        ItemHtml = ItemHtml.Replace("{#Title#}", Title);
                        ItemHtml = ItemHtml.Replace("{#UpdateTime#}", UpdDate);
                        ItemHtml = ItemHtml.Replace("{#AddTime#}", PubDate);
                        ItemHtml = ItemHtml.Replace("{#HtmlUrl#}", WebIndexUrl + NewsUrl);

                        if (issc)
                        {
                            ItemHtml = ItemHtml.Replace("{#Caption#}", SortCaption);
                            ItemHtml = ItemHtml.Replace("{#Folder#}", WebIndexUrl + Folder);
                        }

                        if (isImg)
                        {
                            // When ImgNews is above 0, the picture URL is prefixed with the image
                            // host. Otherwise the placeholder is emptied and the img tag is
                            // stripped from the item.
                            if (xn_ImgNews > 0)
                            {
                                ItemHtml = ItemHtml.Replace("{#PicUrl#}", Config.Img.ImgIndexUrl + PicUrl);
                            }
                            else
                            {
                                ItemHtml = ItemHtml.Replace("{#PicUrl#}", "");
                                ItemHtml = rallarix.fun.XhtmlSet.RemoveImgTag(ItemHtml);
                            }
                        }

                        if (isContent)
                        {
                            ItemHtml = ItemHtml.Replace("{#Content#}", Content);
                        }

                        if (isDescription)
                        {
                            ItemHtml = ItemHtml.Replace("{#Description#}", Description);
                        }

                        MyIndex += ItemHtml;

                        MyIndex += TempJiOuJieShu;
                    }

                    SqlReader.Close();

                    // Each child's block is wrapped with TempBigL, which carries that child's
                    // folder link and caption, and with TempBigR, even when the child has no
                    // articles.
                    MyIndex = TempBigL.Replace("{#Folder#}", WebIndexUrl + OtherSortFolderList[j].ToString()).Replace("{#Caption#}", OtherSortCaptionList[j].ToString()) + MyIndex + TempBigR;

                    ReturnArticleStr += MyIndex;
                }

                // The combined lists replace the whole original {*$…$*} block text.
                FinishIndex = FinishIndex.Replace(XNLable, ReturnArticleStr);
                NewsUrl = SortFolder + "/index.html";
                rallarix.fun.FileSet.WriteTextFile(NewsUrl, FinishIndex, Charset);
            }
            #endregion

            #region 当栏目没有下级栏目时
            else
            {
                // Counting first gives the page count. With no matching article the method returns
                // 1 and writes no file, not even index.html.
                SqlStr = "select count(*) as ArticleCount from [xn_Article] where Hide=0 and SortID" + ThisSortIDArg;
                if (Where != "")
                {
                    SqlStr = SqlStr + " and " + Where;
                }
                SqlComm.CommandText = SqlStr;
                SqlReader = SqlComm.ExecuteReader();
                if (SqlReader.Read())
                {
                    ArticleCount = Convert.ToInt32(SqlReader["ArticleCount"]);
                }
                SqlReader.Close();
                if (ArticleCount == 0)
                {
                    SqlReader.Dispose();
                    SqlComm.Dispose();
                    return 1;
                }

                // The page count is the ceiling of articles over OneCount: 25 articles with
                // OneCount 10 give 25/10 + 1 = 3 pages, and 20 give 2. From here on, ArticleCount
                // holds this page count.
                if (ArticleCount % OneCount == 0)
                {
                    ArticleCount = ArticleCount / OneCount;
                }
                else
                {
                    ArticleCount = ArticleCount / OneCount + 1;
                }

                // Without TOP, one reader runs through all rows, and each page takes the next
                // OneCount rows. Page j therefore shows rows (j-1)*OneCount+1 to j*OneCount.
                SqlStr = "Select xn_Article.HtmlUrl, xn_Article.Title, xn_Article.PicUrl, xn_Article.ImgNews, xn_Article.Content, xn_Article.AddTime, xn_Article.UpdateTime, xn_Article.Description, xn_Sort.Caption, xn_Sort.Folder From [xn_Article], [xn_Sort] Where xn_Article.Hide=0 and xn_Article.SortID" + ThisSortIDArg + " and xn_Sort.ID=xn_Article.SortID";
                if (Where != "")
                {
                    SqlStr = SqlStr + " and " + Where;
                }
                SqlStr = SqlStr + " Order By xn_Article." + Order;

                // The outer wrapper's placeholders are filled once with this sort's own folder and
                // caption. this.SortCaption is used because the local SortCaption hides the field.
                TempBigL = TempBigL.Replace("{#Folder#}", WebIndexUrl + SortFolder);
                TempBigL = TempBigL.Replace("{#Caption#}", this.SortCaption);

                SqlComm.CommandText = SqlStr;
                SqlReader = SqlComm.ExecuteReader();
                for (int j = 1; j <= ArticleCount; j++)
                {
                    MyIndex = "";

                    FinishIndex = TempletBak;
                    // Pages after the first add html_PageNum to the title, with {N} set to the
                    // page number. For example, page 3 gets SortTitle followed by that text
                    // showing 3.
                    if (j > 1)
                    {
                        FinishIndex = FinishIndex.Replace("{$PageTitle$}", SortTitle + html_PageNum.Replace("{N}", j.ToString()));
                    }
                    else
                    {
                        FinishIndex = FinishIndex.Replace("{$PageTitle$}", SortTitle);
                    }

                    // Breaking on a failed Read lets the last page hold fewer than OneCount rows.
                    for (int i = 1; i <= OneCount; i++)
                    {
                        if (!SqlReader.Read()) { break; }

                        Title = SqlReader["Title"].ToString();
                        NewsUrl = page.ResolveUrl(SqlReader["HtmlUrl"].ToString());
                        UpdDate = Convert.ToDateTime(SqlReader["UpdateTime"]).ToString("yyyy-MM-dd");
                        PubDate = Convert.ToDateTime(SqlReader["AddTime"]).ToString("yyyy-MM-dd");

                        if (issc)
                        {
                            SortCaption = SqlReader["Caption"].ToString();
                            Folder = page.ResolveUrl(SqlReader["Folder"].ToString());
                        }

                        if (isImg)
                        {
                            xn_ImgNews = Convert.ToInt32(SqlReader["ImgNews"]);
                            PicUrl = SqlReader["PicUrl"].ToString();
                        }

                        if (isContent)
                        {
                            Content = SqlReader["Content"].ToString();
                            //去掉HTML代码
                            Content = rallarix.fun.TextSet.HtmlCode2Text(Content, ContentLength);
                        }

                        if (isDescription)
                        {
                            Description = SqlReader["Description"].ToString();
                        }


                        if (i % 2 == 0)
                        {
                            MyIndex += TempOuShu;
                        }
                        else
                        {
                            MyIndex += TempJiShu;
                        }

                        ItemHtml = TempXHT;
                        ItemHtml = ItemHtml.Replace("{#Title#}", Title);
                        ItemHtml = ItemHtml.Replace("{#UpdateTime#}", UpdDate);
                        ItemHtml = ItemHtml.Replace("{#AddTime#}", PubDate);
                        ItemHtml = ItemHtml.Replace("{#HtmlUrl#}", WebIndexUrl + NewsUrl);

                        if (issc)
                        {
                            ItemHtml = ItemHtml.Replace("{#Caption#}", SortCaption);
                            ItemHtml = ItemHtml.Replace("{#Folder#}", WebIndexUrl + Folder);
                        }

                        if (isImg)
                        {
                            if (xn_ImgNews > 0)
                            {
                                ItemHtml = ItemHtml.Replace("{#PicUrl#}", Config.Img.ImgIndexUrl + PicUrl);
                            }
                            else
                            {
                                ItemHtml = ItemHtml.Replace("{#PicUrl#}", "");
                                ItemHtml = rallarix.fun.XhtmlSet.RemoveImgTag(ItemHtml);
                            }
                        }

                        if (isContent)
                        {
                            ItemHtml = ItemHtml.Replace("{#Content#}", Content);
                        }

                        if (isDescription)
                        {
                            ItemHtml = ItemHtml.Replace("{#Description#}", Description);
                        }

                        MyIndex += ItemHtml;

                        MyIndex += TempJiOuJieShu;
                    }

                    // The wrapper is added only when the page got rows, so an empty page leaves
                    // nothing in place of the block.
                    if (MyIndex != "")
                    {
                        MyIndex = TempBigL + MyIndex + TempBigR;
                    }

                    // GetPaginationHtml receives the page size, the page count, the current page
                    // number and the sort's base URL ending in a slash.
                    FinishIndex = FinishIndex.Replace("{$Pagination$}", pageset.GetPaginationHtml(OneCount, ArticleCount, j, WebIndexUrl + SortFolder + "/", MaxOtherPageCount));

                    FinishIndex = FinishIndex.Replace(XNLable, MyIndex);

                    // The first page is index.html and later ones are p_2.html, p_3.html and so
                    // on, all in the sort folder.
                    if (j == 1)
                    {
                        FileName = SortFolder + "/index.html";
                    }
                    else
                    {
                        FileName = SortFolder + "/p_" + j.ToString() + ".html";
                    }
                    rallarix.fun.FileSet.WriteTextFile(FileName, FinishIndex, Charset);

                }
            }
            #endregion

            // Both branches end here to release the shared command; only the zero-count case
            // leaves earlier.
            SqlReader.Close();
            SqlReader.Dispose();
            SqlComm.Dispose();

            return 0;

        }



        /// <summary>
        /// 获取栏目位置
        /// </summary>
        /// <param name="conn">数据库链接</param>
        /// <returns></returns>
        private string GetPlace(ref SqlConnection conn)
        {
            // The defaults are an escaped >> separator, the current sort shown as plain text, and
            // the home link first.
            return GetPlace("&gt;&gt;", false, true, ref conn);
        }

        /// <summary>
        /// 获取栏目位置
        /// </summary>
        /// <param name="fgf">分隔符</param>
        /// <param name="IsASelf">栏目位置包含自身</param>
        /// <param name="IsHaveIndex">栏目位置包含首页</param>
        /// <param name="conn">数据库链接</param>
        /// <returns></returns>
        private string GetPlace(string fgf, bool IsASelf, bool IsHaveIndex, ref SqlConnection conn)
        {
            string FirstCaption, FirstFolder, NewParentID;
            string NewReturn = "";
            // The walk starts at the parent, not the current sort, which is appended after the
            // loop.
            NewParentID = SortParentID;
            SqlCommand SqlComm = new SqlCommand();
            SqlComm.Connection = conn;
            SqlDataReader SqlReader;
            while (true)
            {
                // Each step fetches one ancestor and moves on to its ParentID. The loop ends when
                // no row matches or when the fetched ancestor's ParentID is below 1, and that last
                // ancestor is not added. For current → 5 → 2 → 0, row 5 (parent 2) is added and
                // row 2 (parent 0) ends the walk.
                SqlComm.CommandText = "Select Top 1 Caption, Folder, ParentID From [xn_Sort] Where id=" + NewParentID;
                SqlReader = SqlComm.ExecuteReader();
                if (SqlReader.Read())
                {
                    FirstCaption = SqlReader["Caption"].ToString();
                    FirstFolder = page.ResolveUrl(SqlReader["Folder"].ToString());
                    NewParentID = SqlReader["ParentID"].ToString();
                    SqlReader.Close();
                    if (Convert.ToInt32(NewParentID) >= 1)
                    {
                        // Prepending keeps the links in top-down order, each followed by the
                        // separator.
                        NewReturn = "<a href=\"" + WebIndexUrl + FirstFolder + "\" target=\"_blank\">" + FirstCaption + "</a> " + fgf + " " + NewReturn;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    SqlReader.Close();
                    break;
                }
            }
            SqlReader.Dispose();
            SqlComm.Dispose();

            string nstr = "";
            if (IsHaveIndex)
            {
                // The home link uses html_Index as its text and also ends with the separator.
                nstr = "<a href=\"" + WebIndexUrl + "\" target=\"_blank\">" + html_Index + "</a> " + fgf + " ";
            }
            nstr += NewReturn;

            // IsASelf links the current sort to its folder; otherwise only its caption closes the
            // trail.
            if (IsASelf)
            {
                nstr += "<a href=\"" + WebIndexUrl + this.SortFolder + "\" target=\"_blank\">" + SortCaption + "</a>";
            }
            else
            {
                nstr += SortCaption;
            }

            return nstr;
        }

        /// <summary>
        /// 获取页面导航
        /// </summary>
        /// <param name="conn">数据连接</param>
        /// <returns></returns>
        private string GetNavigation(ref SqlConnection conn)
        {
            string str = "";
            string Caption, FolderC, SqlStr;

            // A sort with children lists those children. A sort without children lists the
            // children of its parent, itself among them. Both are ordered by Pew.
            if (SortChildCount > 0)
            {
                SqlStr = "Select ID, Folder, Caption From [xn_Sort] Where ParentID=@SortID Order By Pew";
            }
            else
            {
                SqlStr = "Select ID, Folder, Caption From [xn_Sort] Where ParentID=" + SortParentID + " Order By Pew";
            }

            SqlCommand SqlComm = new SqlCommand(SqlStr, conn);
            // @SortID is bound in both cases, though only the first query text uses it.
            SqlComm.Parameters.AddWithValue("@SortID", SortID);
            SqlDataReader SqlReader = SqlComm.ExecuteReader();
            while (SqlReader.Read())
            {
                FolderC = page.ResolveUrl(SqlReader["Folder"].ToString());
                Caption = SqlReader["Caption"].ToString();
                str += "\t<li><a href=\"" + WebIndexUrl + FolderC + "\" target=\"_blank\">" + Caption + "</a></li>\r\n";
            }
            SqlReader.Close();
            SqlReader.Dispose();
            SqlComm.Dispose();

            // The entries are wrapped in ul only when at least one was found; otherwise the label
            // becomes an empty string.
            if (str != "")
            {
                str = "<ul>" + str + "</ul>";
            }
            return str;
        }


    }
}
