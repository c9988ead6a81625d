/*
 * Holds one web collection job, loaded from an xn_Collect row, plus the article currently being
 * collected, and turns that article into an xn_Article row. Loading must come first:
 * GetCollectItem fills the marker and flag fields and looks up the target category's Folder, which
 * GetHtmlUrl later puts in front of each page name. For each article, Title, Content, CollectUrl
 * and the other article fields are set on the public fields; IsFirstTitle and IsFirstCollectUrl
 * look for duplicates within the same category, FormatContent cleans the content and its images,
 * and SaveArticle inserts it. Each database method opens and closes its own connection through
 * shared instance fields.
 */
using System;
using System.Web.UI;
using System.Data.SqlClient;
using System.Collections.Generic;
using CMS.Config;
using rallarix.fun;

namespace CMS.Business
{
    namespace xn
    {
        namespace collect
        {
            /// <summary>
            /// Public fields form two groups: job settings filled by ReadCollectItem, and
            /// per-article fields from HtmlUrl to CollectUrl, some of which FormatContent and
            /// GetHtmlUrl rewrite. Flag fields hold text and are only ever compared against "0".
            /// </summary>
            public class CollectBegin
            {
                #region 类属性设置

                /// <summary>
                /// 采集项目ID
                /// </summary>
                public string id;

                /// <summary>
                /// 采集项目名称
                /// </summary>
                public string ItemName;

                /// <summary>
                /// 编码语言
                /// </summary>
                public string Charset;

                /// <summary>
                /// 采集目标栏目
                /// </summary>
                public string SortID;

                /// <summary>
                /// 采集列表网址
                /// </summary>
                public string ListUrl;

                /// <summary>
                /// 列表页分页方式
                /// (Aglie敏捷算法/ID自动识别/PagingID精确定位/NextLink下一页标签/NoPaging不分页)
                /// </summary>
                public string ListPaingType;

                /// <summary>
                /// 列表页分页网址
                /// </summary>
                public string ListPaingUrl;

                /// <summary>
                /// 列表页页码ID左标识
                /// </summary>
                public string ListPaingIDLeft;

                /// <summary>
                /// 列表页页码ID右标识
                /// </summary>
                public string ListPaingIDRight;

                /// <summary>
                /// 列表左标识
                /// </summary>
                public string ListLeft;

                /// <summary>
                /// 列表右标识
                /// </summary>
                public string ListRight;

                /// <summary>
                /// 文章网址左标识
                /// </summary>
                public string PageUrlLeft;

                /// <summary>
                /// 文章网址右标识
                /// </summary>
                public string PageUrlRight;

                /// <summary>
                /// 文章标题左标识
                /// </summary>
                public string TitleLeft;

                /// <summary>
                /// 文章标题右标识
                /// </summary>
                public string TitleRight;

                /// <summary>
                /// 文章内容左标识
                /// </summary>
                public string ContentLeft;

                /// <summary>
                /// 文章内容右标识
                /// </summary>
                public string ContentRight;

                /// <summary>
                /// 文章作者左标识
                /// </summary>
                public string AuthorLeft;

                /// <summary>
                /// 文章作者右标识
                /// </summary>
                public string AuthorRight;

                /// <summary>
                /// 文章来源左标识
                /// </summary>
                public string SourceLeft;

                /// <summary>
                /// 文章来源右标识
                /// </summary>
                public string SourceRight;

                /// <summary>
                /// 发布时间左标识
                /// </summary>
                public string AddTimeLeft;

                /// <summary>
                /// 发布时间右标识
                /// </summary>
                public string AddTimeRight;

                /// <summary>
                /// 文章分页方式
                /// </summary>
                public string PagePaingType;

                /// <summary>
                /// 文章分页左标识
                /// </summary>
                public string PagePaingLeft;

                /// <summary>
                /// 文章分页右标识
                /// </summary>
                public string PagePaingRight;

                /// <summary>
                /// 文章分页网址左标识
                /// </summary>
                public string PagePaingUrlLeft;

                /// <summary>
                /// 文章分页网址右标识
                /// </summary>
                public string PagePaingUrlRight;

                /// <summary>
                /// 过滤Iframe标记
                /// </summary>
                public string IsHaveIframe;

                /// <summary>
                /// 过滤Object标记
                /// </summary>
                public string IsHaveObject;

                /// <summary>
                /// 过滤Script标记
                /// </summary>
                public string IsHaveScript;

                /// <summary>
                /// 过滤Div标记
                /// </summary>
                public string IsHaveDiv;

                /// <summary>
                /// 过滤Class属性标记
                /// </summary>
                public string IsHaveClass;

                /// <summary>
                /// 过滤Style属性标记
                /// </summary>
                public string IsHaveStyle;

                /// <summary>
                /// 过滤Span标记
                /// </summary>
                public string IsHaveSpan;

                /// <summary>
                /// 过滤Img标记
                /// </summary>
                public string IsHaveImg;

                /// <summary>
                /// 过滤Font标记
                /// </summary>
                public string IsHaveFont;

                /// <summary>
                /// 过滤A标记
                /// </summary>
                public string IsHaveA;

                /// <summary>
                /// 过滤Table标记
                /// </summary>
                public string IsHaveTable;

                /// <summary>
                /// 过滤Tr标记
                /// </summary>
                public string IsHaveTr;

                /// <summary>
                /// 过滤Td属性标记
                /// </summary>
                public string IsHaveTd;

                /// <summary>
                /// 过滤Applet属性标记
                /// </summary>
                public string IsHaveApplet;

                /// <summary>
                /// 过滤全部标记保留内容
                /// </summary>
                public string IsHaveHtml;

                /// <summary>
                /// 对图片进行本地化
                /// </summary>
                public string IsSaveBeyond;

                /// <summary>
                /// 是否生成缩略图
                /// </summary>
                public string IsThumbnail;

                /// <summary>
                /// 是否生成水印
                /// </summary>
                public string IsWatermark;

                /// <summary>
                /// 倒序采集
                /// </summary>
                public string IsDesc;
                
                /// <summary>
                /// 允许采集
                /// </summary>
                public string IsOK;

                /// <summary>
                /// 修改时间
                /// </summary>
                public string UpdateTime;

                /// <summary>
                /// 最后一次采集页数
                /// </summary>
                public string LastCollectPage;

                /// <summary>
                /// 过滤A左标记
                /// </summary>
                public string FilterALeft;

                /// <summary>
                /// 过滤A右标记
                /// </summary>
                public string FilterARight;

                /// <summary>
                /// 过滤B左标记
                /// </summary>
                public string FilterBLeft;

                /// <summary>
                /// 过滤B右标记
                /// </summary>
                public string FilterBRight;

                /// <summary>
                /// 过滤C左标记
                /// </summary>
                public string FilterCLeft;

                /// <summary>
                /// 过滤C右标记
                /// </summary>
                public string FilterCRight;

                /// <summary>
                /// 不仅采集重名的标题
                /// </summary>
                public string IsHaveSameTitle;

                /// <summary>
                /// 静态地址
                /// </summary>
                public string HtmlUrl;

                /// <summary>
                /// 文章标题
                /// </summary>
                public string Title;

                /// <summary>
                /// 文章内容
                /// </summary>
                public string Content;

                /// <summary>
                /// 文章作者
                /// </summary>
                public string Author;

                /// <summary>
                /// 文章来源
                /// </summary>
                public string Source;

                /// <summary>
                /// 全部图片地址
                /// </summary>
                public string AllPicUrl;

                /// <summary>
                /// 文章预览图片地址
                /// </summary>
                public string PicUrl;

                /// <summary>
                /// 图片新闻开关
                /// </summary>
                public string ImgNews;

                /// <summary>
                /// 发布时间
                /// </summary>
                public string AddTime;

                /// <summary>
                /// 采集网址
                /// </summary>
                public string CollectUrl;
                /// <summary>
                /// 栏目目录
                /// </summary>
                public string Folder;
                #endregion

                /// <summary>
                /// Site-relative folder for localized images, resolved once by init from
                /// Img.BeyondPicPath against the page.
                /// </summary>
                private string BeyondPicPath;

                /// <summary>
                /// Shared by every database method: each one replaces these with new objects and
                /// disposes them, so one instance should not run two of its methods at the same
                /// time.
                /// </summary>
                private SqlConnection conn;
                private SqlCommand comm;
                private SqlDataReader dr;
                private string sql;
                /// <summary>
                /// Used only by init to resolve BeyondPicPath.
                /// </summary>
                Page page;
                #region 初始化格式

                /// <summary>
                /// Leaves id at "0", so GetCollectItem() returns false without querying.
                /// GetCollectItem(ItemID) does not change id either, so after loading another job
                /// this way SaveLastCollectPage still targets id "0".
                /// </summary>
                public CollectBegin(Page page)
                {
                    this.page = page;
                    init("0");
                }

                /// <summary>
                /// Stores the job id used by GetCollectItem() and SaveLastCollectPage; page must
                /// not be null because init calls its ResolveUrl.
                /// </summary>
                public CollectBegin(string ItemID, Page page)
                {
                    this.page = page;
                    init(ItemID);
                }

                /// <summary>
                /// Shared by both constructors, so id and BeyondPicPath are set before any other
                /// method can run.
                /// </summary>
                private void init(string ItemID)
                {
                    id = ItemID;
                    BeyondPicPath = page.ResolveUrl(CMS.Config.Img.BeyondPicPath);
                }

                #endregion

                #region 读取采集项目

                /// <summary>
                /// 读取采集项目
                /// </summary>
                /// <param name="ItemID">项目ID</param>
                public bool GetCollectItem(string ItemID)
                {
                    // Id "0" marks no job, so nothing is read for it.
                    if (ItemID == "0" || !ReadCollectItem(ItemID))
                    {
                        // False both for id "0" and for an id with no xn_Collect row; in the
                        // second case the Folder lookup has still run.
                        return false;
                    }
                    return true;
                }

                /// <summary>
                /// 读取采集项目
                /// </summary>
                public bool GetCollectItem()
                {
                    // Uses the id given to the constructor.
                    return GetCollectItem(id);
                }

                private bool ReadCollectItem(string ItemID)
                {
                    // Reports whether the job row was found; fields are only assigned when it was,
                    // so on a miss they keep their earlier values.
                    bool f = false;

                    sql = "select top 1 ItemName, Charset, SortID, ListUrl, ListPaingType, ListPaingUrl, ListPaingIDLeft, ListPaingIDRight, ListLeft, ListRight, PageUrlLeft, PageUrlRight, TitleLeft, TitleRight, ContentLeft, ContentRight, AuthorLeft, AuthorRight, SourceLeft, SourceRight, AddTimeLeft, AddTimeRight, PagePaingType, PagePaingLeft, PagePaingRight, PagePaingUrlLeft, PagePaingUrlRight, IsHaveIframe, IsHaveObject, IsHaveScript, IsHaveDiv, IsHaveClass, IsHaveStyle, IsHaveSpan, IsHaveImg, IsHaveFont, IsHaveA, IsHaveTable, IsHaveTr, IsHaveTd, IsHaveApplet, IsHaveHtml, IsSaveBeyond, IsThumbnail, IsWatermark, IsDesc, IsOK, UpdateTime, LastCollectPage, FilterALeft, FilterARight, FilterBLeft, FilterBRight, FilterCLeft, FilterCRight, IsHaveSameTitle from [xn_Collect] Where id=@ItemID";
                    // One connection serves both queries below and is closed only at the end of
                    // the method.
                    conn = new SqlConnection(CMS.Config.DB.ConnectionString);
                    conn.Open();
                    comm = new SqlCommand(sql, conn);
                    comm.Parameters.AddWithValue("@ItemID", ItemID);
                    dr = comm.ExecuteReader();
                    // top 1 with a match on id gives at most one row; no row leaves f false.
                    if (dr.Read())
                    {
                        f = true;

                        ItemName = dr["ItemName"].ToString();
                        Charset = dr["Charset"].ToString();
                        SortID = dr["SortID"].ToString();
                        ListUrl = dr["ListUrl"].ToString();
                        ListPaingType = dr["ListPaingType"].ToString();
                        ListPaingUrl = dr["ListPaingUrl"].ToString();
                        ListPaingIDLeft = dr["ListPaingIDLeft"].ToString();
                        ListPaingIDRight = dr["ListPaingIDRight"].ToString();
                        // Left and right markers pass through XhtmlSet.ReplaceEnter, while ids,
                        // paging types and flags are kept exactly as read.
                        ListLeft = XhtmlSet.ReplaceEnter(dr["ListLeft"].ToString());
                        ListRight = XhtmlSet.ReplaceEnter(dr["ListRight"].ToString());
                        PageUrlLeft = XhtmlSet.ReplaceEnter(dr["PageUrlLeft"].ToString());
                        PageUrlRight = XhtmlSet.ReplaceEnter(dr["PageUrlRight"].ToString());
                        TitleLeft = XhtmlSet.ReplaceEnter(dr["TitleLeft"].ToString());
                        TitleRight = XhtmlSet.ReplaceEnter(dr["TitleRight"].ToString());
                        ContentLeft = XhtmlSet.ReplaceEnter(dr["ContentLeft"].ToString());
                        ContentRight = XhtmlSet.ReplaceEnter(dr["ContentRight"].ToString());
                        AuthorLeft = XhtmlSet.ReplaceEnter(dr["AuthorLeft"].ToString());
                        AuthorRight = XhtmlSet.ReplaceEnter(dr["AuthorRight"].ToString());
                        SourceLeft = XhtmlSet.ReplaceEnter(dr["SourceLeft"].ToString());
                        SourceRight = XhtmlSet.ReplaceEnter(dr["SourceRight"].ToString());
                        AddTimeLeft = XhtmlSet.ReplaceEnter(dr["AddTimeLeft"].ToString());
                        AddTimeRight = XhtmlSet.ReplaceEnter(dr["AddTimeRight"].ToString());
                        PagePaingType = dr["PagePaingType"].ToString();
                        PagePaingLeft = XhtmlSet.ReplaceEnter(dr["PagePaingLeft"].ToString());
                        PagePaingRight = XhtmlSet.ReplaceEnter(dr["PagePaingRight"].ToString());
                        PagePaingUrlLeft = XhtmlSet.ReplaceEnter(dr["PagePaingUrlLeft"].ToString());
                        PagePaingUrlRight = XhtmlSet.ReplaceEnter(dr["PagePaingUrlRight"].ToString());
                        IsHaveIframe = dr["IsHaveIframe"].ToString();
                        IsHaveObject = dr["IsHaveObject"].ToString();
                        IsHaveScript = dr["IsHaveScript"].ToString();
                        IsHaveDiv = dr["IsHaveDiv"].ToString();
                        IsHaveClass = dr["IsHaveClass"].ToString();
                        IsHaveStyle = dr["IsHaveStyle"].ToString();
                        IsHaveSpan = dr["IsHaveSpan"].ToString();
                        IsHaveImg = dr["IsHaveImg"].ToString();
                        IsHaveFont = dr["IsHaveFont"].ToString();
                        IsHaveA = dr["IsHaveA"].ToString();
                        IsHaveTable = dr["IsHaveTable"].ToString();
                        IsHaveTr = dr["IsHaveTr"].ToString();
                        IsHaveTd = dr["IsHaveTd"].ToString();
                        IsHaveApplet = dr["IsHaveApplet"].ToString();
                        IsHaveHtml = dr["IsHaveHtml"].ToString();
                        IsSaveBeyond = dr["IsSaveBeyond"].ToString();
                        IsThumbnail = dr["IsThumbnail"].ToString();
                        IsWatermark = dr["IsWatermark"].ToString();
                        IsDesc = dr["IsDesc"].ToString();
                        IsOK = dr["IsOK"].ToString();
                        UpdateTime = dr["UpdateTime"].ToString();
                        // LastCollectPage is loaded here and written back by SaveLastCollectPage,
                        // unchanged unless it is updated in between.
                        LastCollectPage = dr["LastCollectPage"].ToString();
                        FilterALeft = XhtmlSet.ReplaceEnter(dr["FilterALeft"].ToString());
                        FilterARight = XhtmlSet.ReplaceEnter(dr["FilterARight"].ToString());
                        FilterBLeft = XhtmlSet.ReplaceEnter(dr["FilterBLeft"].ToString());
                        FilterBRight = XhtmlSet.ReplaceEnter(dr["FilterBRight"].ToString());
                        FilterCLeft = XhtmlSet.ReplaceEnter(dr["FilterCLeft"].ToString());
                        FilterCRight = XhtmlSet.ReplaceEnter(dr["FilterCRight"].ToString());
                        IsHaveSameTitle = dr["IsHaveSameTitle"].ToString();
                    }
                    // The first reader is closed before the command is reused because a connection
                    // serves one open reader at a time unless multiple active result sets are
                    // enabled.
                    dr.Close();

                    sql = "select top 1 Folder from [xn_Sort] where id=@SortID";
                    comm.CommandText = sql;
                    // The @ItemID parameter stays in the collection beside the new @SortID; the
                    // second query just doesn't reference it. SortID is the value just read, or
                    // its earlier value if the job row was missing.
                    comm.Parameters.AddWithValue("@SortID", SortID);
                    dr = comm.ExecuteReader();
                    if (dr.Read())
                    {
                        // Folder changes only when the category row exists; GetHtmlUrl puts it in
                        // front of every generated page name.
                        Folder = dr["Folder"].ToString();
                    }

                    dr.Close();
                    dr.Dispose();
                    comm.Dispose();
                    conn.Close();
                    conn.Dispose();

                    return f;
                }


                #endregion

                #region 保存采集进度

                /// <summary>
                /// 保存采集进度
                /// </summary>
                public bool SaveLastCollectPage()
                {
                    // Writes LastCollectPage back for the job whose id was set at construction.
                    sql = "update [xn_Collect] set LastCollectPage=@LastCollectPage where id=@id";
                    conn = new SqlConnection(CMS.Config.DB.ConnectionString);
                    conn.Open();
                    comm = new SqlCommand(sql, conn);
                    comm.Parameters.AddWithValue("@LastCollectPage", LastCollectPage);
                    comm.Parameters.AddWithValue("@id", id);
                    comm.ExecuteNonQuery();
                    comm.Dispose();
                    conn.Close();
                    conn.Dispose();
                    // Always true; a database error surfaces as an exception instead.
                    return true;
                }

                #endregion

                #region 保存采集到的文章

                public bool SaveArticle()
                {
                    // Inserts the current article fields as a new xn_Article row, with IsCollect
                    // fixed at 1 and CollectUrl stored so IsFirstCollectUrl can match it on later
                    // runs.
                    sql = "insert into [xn_Article](HtmlUrl, Title, Keywords, Content, SortID, Author, Source, AllPicUrl, PicUrl, ImgNews, AddTime, IsCollect, CollectUrl) values (@HtmlUrl, @Title, @Keywords, @Content, @SortID, @Author, @Source, @AllPicUrl, @PicUrl, @ImgNews, @AddTime, @IsCollect, @CollectUrl)";
                    conn = new SqlConnection(CMS.Config.DB.ConnectionString);
                    conn.Open();
                    comm = new SqlCommand(sql, conn);
                    // GetHtmlUrl also stores the new name in HtmlUrl, so that field holds the page
                    // name of the most recently saved article.
                    comm.Parameters.AddWithValue("@HtmlUrl", GetHtmlUrl());
                    comm.Parameters.AddWithValue("@Title", Title);
                    // Keywords are derived from Title by TextSet.GetKeywordsFromString against the
                    // site keyword list.
                    comm.Parameters.AddWithValue("@Keywords", TextSet.GetKeywordsFromString(Title, CMS.Config.Web.WebKeywordsArr));
                    comm.Parameters.AddWithValue("@Content", Content);
                    comm.Parameters.AddWithValue("@SortID", SortID);
                    comm.Parameters.AddWithValue("@Author", Author);
                    comm.Parameters.AddWithValue("@Source", Source);
                    comm.Parameters.AddWithValue("@AllPicUrl", AllPicUrl);
                    comm.Parameters.AddWithValue("@PicUrl", PicUrl);
                    comm.Parameters.AddWithValue("@ImgNews", ImgNews);
                    comm.Parameters.AddWithValue("@AddTime", AddTime);
                    comm.Parameters.AddWithValue("@IsCollect", 1);
                    comm.Parameters.AddWithValue("@CollectUrl", CollectUrl);
                    comm.ExecuteNonQuery();
                    comm.Dispose();
                    conn.Close();
                    conn.Dispose();
                    // Always true; a failed insert throws instead.
                    return true;
                }
                #endregion

                #region 标题历史重复检察

                public bool IsFirstTitle()
                {
                    // True unless an article in the same SortID already has exactly this Title;
                    // the same title under another category does not count.
                    bool f = true;

                    conn = new SqlConnection(CMS.Config.DB.ConnectionString);
                    conn.Open();
                    sql = "select top 1 id from [xn_Article] where SortID=@SortID and Title=@Title";
                    comm = new SqlCommand(sql, conn);
                    comm.Parameters.AddWithValue("@SortID", SortID);
                    comm.Parameters.AddWithValue("@Title", Title);
                    dr = comm.ExecuteReader();
                    // Any matching row means the title was already stored.
                    if (dr.Read())
                    {
                        f = false;
                    }

                    dr.Close();
                    dr.Dispose();
                    comm.Dispose();
                    conn.Close();
                    conn.Dispose();

                    return f;
                }
                #endregion

                #region 采集地址历史重复检察

                public bool IsFirstCollectUrl()
                {
                    // Same check as IsFirstTitle, matched on CollectUrl within the article's
                    // SortID.
                    bool f = true;

                    conn = new SqlConnection(CMS.Config.DB.ConnectionString);
                    conn.Open();
                    sql = "select top 1 id from [xn_Article] where SortID=@SortID and CollectUrl=@CollectUrl";
                    comm = new SqlCommand(sql, conn);
                    comm.Parameters.AddWithValue("@SortID", SortID);
                    comm.Parameters.AddWithValue("@CollectUrl", CollectUrl);
                    dr = comm.ExecuteReader();
                    if (dr.Read())
                    {
                        f = false;
                    }

                    dr.Close();
                    dr.Dispose();
                    comm.Dispose();
                    conn.Close();
                    conn.Dispose();

                    return f;
                }
                #endregion

                #region 获取静态地址
                /// <summary>
                /// 生成文章静态页地址
                /// </summary>
                /// <returns>静态页名称</returns>
                private string GetHtmlUrl()
                {
                    // Name parts in order: the Rand.IntAndChar(1) result, day of year, hour,
                    // minute, then the Rand.IntAndChar(4) result, none zero-padded. Example:
                    // Folder "news" on day 45 at 9:07 gives "news/", the first piece, "4597", the
                    // second piece and ".html".
                    HtmlUrl = Rand.IntAndChar( 1);
                        HtmlUrl += System.DateTime.Now.DayOfYear.ToString();
                        HtmlUrl += System.DateTime.Now.Hour.ToString();
                        
                        HtmlUrl += System.DateTime.Now.Minute.ToString();
                        HtmlUrl += Rand.IntAndChar(4);
                        // Folder comes from ReadCollectItem; if it is empty or null because
                        // nothing was loaded, the name starts with "/".
                        HtmlUrl = Folder + "/" + HtmlUrl + ".html";
                    return HtmlUrl;
                }
                #endregion

                #region 采集内容优化

                /// <summary>
                /// 格式化采集到的文章
                /// </summary>
                public void FormatContent()
                {
                    //采集内容过滤A
                    if (FilterALeft != "")
                    {
                        // Each filter pair removes every span that starts with its left marker and
                        // ends with its right marker, markers included. Example: left "<!--ad",
                        // right "-->" and a middle " x" from GetAllMidStr rebuild "<!--ad x-->",
                        // so "a<!--ad x-->b" becomes "ab". A filter with an empty left marker is
                        // skipped.
                        string sF = "";
                        // Filters run A, B, C in turn on the already filtered Content, so a later
                        // filter only sees text the earlier ones left.
                        List<string> l = TextSet.GetAllMidStr(Content, FilterALeft, FilterARight, false);
                        for (int i = 0; i < l.Count; i++)
                        {
                            sF = FilterALeft + l[i].ToString() + FilterARight;
                            // Replace removes every occurrence of the rebuilt span at once, so a
                            // repeated block goes in one pass and later list entries may find
                            // nothing left to remove.
                            Content = Content.Replace(sF, "");
                        }
                    }
                    //采集内容过滤B
                    if (FilterBLeft != "")
                    {
                        string sF = "";
                        List<string> l = TextSet.GetAllMidStr(Content, FilterBLeft, FilterBRight, false);
                        for (int i = 0; i < l.Count; i++)
                        {
                            sF = FilterBLeft + l[i].ToString() + FilterBRight;
                            Content = Content.Replace(sF, "");
                        }
                    }
                    //采集内容过滤C
                    if (FilterCLeft != "")
                    {
                        string sF = "";
                        List<string> l = TextSet.GetAllMidStr(Content, FilterCLeft, FilterCRight, false);
                        for (int i = 0; i < l.Count; i++)
                        {
                            sF = FilterCLeft + l[i].ToString() + FilterCRight;
                            Content = Content.Replace(sF, "");
                        }
                    }


                    //过滤采集内容Html标签
                    Content = RemoveTag(Content);
                    //格式化采集内容
                    Content = XhtmlSet.FormatXHTML(Content, Title);
                    //格式化采集内容中的图片路径，让所有的文件路径都为绝对路径
                    Content = XhtmlSet.FormatAllPicUrl(Content, CollectUrl);
                    // Image handling comes after the URL pass, so SaveBeyondImg sees the picture
                    // addresses FormatAllPicUrl produced from CollectUrl.
                    if (IsSaveBeyond != "0")
                    {
                        //本地化采集内容中的图片
                        Content = ImageSet.SaveBeyondImg(Content, BeyondPicPath);
                        // AllPicUrl is rebuilt from the localized content as a comma-separated
                        // list.
                        AllPicUrl = ImageSet.GetAllPicUrl(Content);
                        if (AllPicUrl != "")
                        {
                            string[] arrImgUrl = AllPicUrl.Split(',');
                            // The first listed picture becomes the preview.
                            PicUrl = arrImgUrl[0];
                            // GetResizeImg produces the preview at the configured thumbnail size
                            // and mode, and can change ImgNews through its ref parameter.
                            PicUrl = ImageSet.GetResizeImg(PicUrl, Img.ThumbnailWidth, Img.ThumbnailHeight, ref ImgNews, Img.ThumbnailMode);
                            // Watermarking of every image is gated by the IsWatermark flag. Type 1
                            // stamps a picture, type 2 stamps text, and any other value adds nothing.
                            if (IsWatermark != "0")
                            {
                                // Every picture in AllPicUrl is stamped, not only the preview.
                                for (int i = 0; i < arrImgUrl.Length; i++)
                                {
                                    // Watermarks are applied to files on disk, so each web path is
                                    // mapped to a physical path first.
                                    string MapPath = FileSet.GetMapPath(arrImgUrl[i]);

                                    switch (Img.WatermarkType)
                                    {
                                        case 1:
                                            ImageSet.AddImageSignPic(MapPath, Img.WatermarkPath, Img.WatermarkStatus, Img.WatermarkTransparency, 100);
                                            break;



                                        case 2:
                                            ImageSet.AddImageSignText(MapPath, Img.WatermarkText, Img.WatermarkTextSize);
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No pictures left after localizing, so there is no preview.
                            PicUrl = "";
                        }
                    }
                    else
                    {
                        // With localizing off no picture list is kept, even if the content still
                        // holds images.
                        AllPicUrl = "";
                        PicUrl = "";
                    }
                    // Whatever GetResizeImg set, an article without a preview ends with ImgNews
                    // "0".
                    if (PicUrl == "")
                    {
                        ImgNews = "0";
                    }

                }

                /// <summary>
                /// 过滤需要移除的Html标签
                /// </summary>
                /// <param name="HtmlCode"></param>
                /// <returns></returns>
                public string RemoveTag(string HtmlCode)
                {
                    // A flag of "0" means remove. IsHaveHtml "0" strips every tag with
                    // RemoveHtmlTag and skips all per-tag flags; otherwise each per-tag flag set
                    // to "0" runs its own remover in the order below. Example: with only
                    // IsHaveScript and IsHaveStyle at "0", just RemoveScriptTag and RemoveStyleTag
                    // run.
                    if (IsHaveHtml == "0")
                    {
                        HtmlCode = XhtmlSet.RemoveHtmlTag(HtmlCode);
                    }
                    else
                    {
                        if (IsHaveIframe == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveIframeTag(HtmlCode);
                        }
                        if (IsHaveObject == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveObjectTag(HtmlCode);
                        }
                        if (IsHaveScript == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveScriptTag(HtmlCode);
                        }
                        if (IsHaveDiv == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveDivTag(HtmlCode);
                        }
                        if (IsHaveClass == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveClassTag(HtmlCode);
                        }
                        if (IsHaveStyle == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveStyleTag(HtmlCode);
                        }
                        if (IsHaveSpan == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveSpanTag(HtmlCode);
                        }
                        if (IsHaveTable == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveTableTag(HtmlCode);
                        }
                        if (IsHaveTr == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveTrTag(HtmlCode);
                        }
                        if (IsHaveTd == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveTdTag(HtmlCode);
                        }
                        if (IsHaveImg == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveImgTag(HtmlCode);
                        }
                        if (IsHaveFont == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveFontTag(HtmlCode);
                        }
                        if (IsHaveA == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveATag(HtmlCode);
                        }
                        if (IsHaveApplet == "0")
                        {
                            HtmlCode = XhtmlSet.RemoveAppletTag(HtmlCode);
                        }
                    }
                    // The input comes back unchanged when no flag is "0".
                    return HtmlCode;
                }
                #endregion
            }
        }
    }
}
