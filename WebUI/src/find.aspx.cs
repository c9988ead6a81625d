/*
 * Builds the search results page for article titles and writes it straight to the response.
 * Page_Load runs init and then writes Templet in the site's Charset. SetSortArtWithPage counts the
 * visible articles that match FindKey and turns the count into pages, clamping NowPage. It then
 * fills one template block per row and puts the list and the pagination into Templet. FindKey,
 * NowPage, WebIndexUrl and Templet are fields it shares with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using rallarix.fun;
using CMS.Config;
using System.Data.SqlClient;
using CMS.Business.comm;
using CMS.Business.xn.create;

public partial class xn_find : System.Web.UI.Page
{
    private string Templet;

    private string WebID;//网站ID
    private string Charset;
    private string WebIndexUrl;//网站url

    private string FindKey;//查询关键字
    private string NowPage;

    private SqlConnection conn;

    protected void Page_Load(object sender, EventArgs e)
    {
        this.init();
        // Charset must name a known encoding by this point, or GetEncoding throws; Templet is
        // written as is.
        Response.ContentEncoding = System.Text.Encoding.GetEncoding(Charset);
        Response.Write(Templet);
    }

    //获取栏目下文章
    private int SetSortArtWithPage(int OneCount, string Where, string Order, int ContentLength, int PageType, int MaxOtherPageCount, string TempBigL, string TempBigR, string TempJiShu, string TempOuShu, string TempJiOuJieShu, string TempXHT, string XNLable, String TempletBak, ref SqlConnection conn)
    {
        int ArticleCount = 0;
        string sql;
        SqlCommand myCommand = new SqlCommand();
        myCommand.Connection = conn;
        SqlDataReader DR = null;

        // The flags record which optional placeholders the item template uses, so only those
        // columns are read and replaced per row.
        Boolean HaveCaption = false, HavePicUrl = false, HaveContent = false, HaveDescription = false;
        if (TempXHT.IndexOf("{#Caption#}") > -1)
        {
            HaveCaption = true;
        }
        if (TempXHT.IndexOf("{#PicUrl#}") > -1)
        {
            HavePicUrl = true;
        }
        if (TempXHT.IndexOf("{#Content#}") > -1)
        {
            HaveContent = true;
        }
        if (TempXHT.IndexOf("{#Description#}") > -1)
        {
            HaveDescription = true;
        }

        string strreturn = "", HtmlUrl = "", Title = "", Content = "", UpdateTime = "", Caption = "", Folder = "", PicUrl = "", Description = "";
        int ImgNews = 0;//是否有图
        int iCount;

        //获取总数
        sql = "select count(*) as ArticleCount from [xn_Article] where Hide=0 and Title like @FindKey";
        // With a search key, titles are matched anywhere with %key%; with an empty key every
        // visible article is counted.
        if (FindKey != "")
        {
            myCommand.Parameters.AddWithValue("@FindKey", "%" + FindKey + "%");
        }
        else
        {
            sql = "select count(*) as ArticleCount from [xn_Article] where Hide=0";
        }
        myCommand.CommandText = sql;
        DR = myCommand.ExecuteReader();
        if (DR.Read())
        {
            ArticleCount = Convert.ToInt32(DR["ArticleCount"]);
        }
        DR.Close();
        // The count becomes a page count, rounding up: with OneCount 20, 45 articles give 3 pages
        // and 0 articles give 1.
        if (ArticleCount % OneCount == 0)
        {
            ArticleCount /= OneCount;
        }
        else
        {
            ArticleCount = (ArticleCount / OneCount + 1);
        }
        if (ArticleCount == 0)
        {
            ArticleCount = 1;
        }
        // NowPage must be an integer string or int.Parse throws; it is clamped to 1..page count,
        // e.g. "9" with 3 pages becomes "3".
        int iOtherPageCount = int.Parse(NowPage);
        if (iOtherPageCount < 1)
        {
            NowPage = "1";
        }
        if (iOtherPageCount > ArticleCount)
        {
            NowPage = ArticleCount.ToString();
        }

        //获取数据
        string Where1 = "xn_Article.Hide=0";
        // The filter combines visible articles, the title match, the caller's Where and the join
        // to xn_Sort; @FindKey stays on myCommand for the page query.
        if (FindKey != "")
        {
            Where1 += " and xn_Article.Title like @FindKey";
        }
        if (Where != "")
        {
            Where1 += " and " + Where;
        }
        Where1 += " and xn_Sort.ID=xn_Article.SortID";

        myCommand.CommandText = sql;
        DR = PageSet.GetPageDataReader(OneCount, Convert.ToInt32(NowPage), "xn_Article.HtmlUrl, xn_Article.Title, xn_Article.PicUrl, xn_Article.ImgNews, xn_Article.Content, xn_Article.UpdateTime, xn_Article.Description, xn_Sort.Caption, xn_Sort.Folder", "[xn_Article],[xn_Sort]", "xn_Article.id", false, Where1, ref myCommand);

        strreturn = "";
        // At most OneCount rows are rendered; the loop stops early when the page has fewer rows.
        for (iCount = 1; iCount <= OneCount; iCount++)//截取内容
        {
            if (!DR.Read())
            {
                break;
            }
            Title = DR["Title"].ToString();
            HtmlUrl = DR["HtmlUrl"].ToString();
            UpdateTime = Convert.ToDateTime(DR["UpdateTime"]).ToString("yyyy-MM-dd");
            if (HaveCaption)
            {
                Caption = DR["Caption"].ToString();
                Folder = DR["Folder"].ToString();
            }
            if (HavePicUrl)
            {
                ImgNews = Convert.ToInt32(DR["ImgNews"]);
                PicUrl = DR["PicUrl"].ToString();
            }
            if (HaveContent)
            {
                Content = DR["Content"].ToString();
                Content = TextSet.HtmlCode2Text(Content, ContentLength);
            }
            if (HaveDescription)
            {
                Description = DR["Description"].ToString();
            }
            // Odd rows get TempJiShu before them and even rows TempOuShu, and every row ends with
            // TempJiOuJieShu; three rows give Ji,item,end,Ou,item,end,Ji,item,end.
            if (iCount % 2 == 0)
            {
                strreturn += TempOuShu;
            }
            else
            {
                strreturn += TempJiShu;
            }
            string Strs = TempXHT;
            Strs = Strs.Replace("{#Title#}", Title);
            Strs = Strs.Replace("{#UpdateTime#}", UpdateTime);
            // Links are made absolute by prefixing WebIndexUrl to the app-resolved path.
            Strs = Strs.Replace("{#HtmlUrl#}", WebIndexUrl + this.Page.ResolveUrl(HtmlUrl));
            if (HaveCaption)
            {
                Strs = Strs.Replace("{#Caption#}", Caption);
                Strs = Strs.Replace("{#Folder#}", WebIndexUrl + this.Page.ResolveUrl(Folder));
            }
            if (HavePicUrl)
            {
                // Rows with ImgNews 0 get an empty PicUrl and have their img tag removed by
                // XhtmlSet.RemoveImgTag, so no broken image is rendered.
                if (ImgNews > 0)
                {
                    Strs = Strs.Replace("{#PicUrl#}", Img.ImgIndexUrl + this.Page.ResolveUrl(PicUrl));
                }
                else
                {
                    Strs = Strs.Replace("{#PicUrl#}", "");
                    Strs = XhtmlSet.RemoveImgTag(Strs);
                }
            }
            if (HaveContent)
            {
                Strs = Strs.Replace("{#Content#}", Content);
            }
            if (HaveDescription)
            {
                Strs = Strs.Replace("{#Description#}", Description);
            }
            strreturn += Strs;

            strreturn += TempJiOuJieShu;
        }//截取内容结束

        // TempBigL and TempBigR wrap the list only when at least one row was rendered.
        if (strreturn != "")
        {
            strreturn = TempBigL + strreturn + TempBigR;
        }

        PageSet PageSets = new PageSet();

        // FindKey is HTML-decoded and then URL-encoded for the link; &amp; is the escaped
        // ampersand because the link lands in HTML. ArticleCount here is the page count.
        Templet = Templet.Replace("{$Pagination$}", PageSets.GetPagination(OneCount, ArticleCount, Convert.ToInt32(NowPage), "条", "find.aspx?k=" + System.Web.HttpUtility.UrlEncode(System.Web.HttpUtility.HtmlDecode(FindKey)) + "&amp;p=", MaxOtherPageCount));
        // XNLable is the marker in Templet that the rendered list replaces.
        Templet = Templet.Replace(XNLable, strreturn);//替换字符串
        DR.Close();
        DR.Dispose();
        myCommand.Dispose();
        return 0;
    }
}
