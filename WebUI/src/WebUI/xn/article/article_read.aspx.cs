/*
 * Shows one stored article by its id query value, filling the page's labels and literals from a
 * single joined row. Page_Load calls GetID first, which stores a checked id in the ArticleID
 * field, then GetArticle, which builds its query from that field, so the order matters. The row's
 * columns go into private fields and the reader and connection are closed before any control is
 * set. A missing row therefore leaves every control as the markup defines it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using rallarix.fun;

namespace WebUI.xn.article
{
    public class article_read : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected Literal lit_Author;
        protected Literal lit_Sort;
        protected Literal lit_Source;
        protected Literal lit_PicUrl;
        protected Literal lit_Keywords;
        protected Literal lit_Description;
        protected Literal lit_AddTime;
        protected Literal lit_UpdateTime;
        protected Literal lit_CollectUrl;
        protected Literal lit_Content;

        #region 输出结果所用到的变量
        /// <summary>
        /// Per-request copies of the article row's columns, filled by GetArticle before any control
        /// is set.
        /// </summary>
        private string HtmlUrl;
        private string Title;
        private string Content;
        private string Author;
        private string Source;
        private string PicUrl;
        private string Keywords;
        private string Description;
        private string AddTime;
        private string UpdateTime;
        private string SortCaption;
        private string CollectUrl;
        private string ArticleID;
        #endregion
        #region 页面加载事件
        protected void Page_Load(object sender, EventArgs e)
        {
            GetID();
            GetArticle();
        }
        #endregion
        #region 获得数据的过程
        /// <summary>
        /// 获得ArticleID
        /// </summary>
        private int GetID()
        {
            // A missing or non-integer id becomes "0", so the query below still gets a numeric
            // value; the method returns 0 in every case and its result lives in ArticleID.
            ArticleID = Request.QueryString["id"];
            if (!TextSet.IsInteger(ArticleID))
            {
                ArticleID = "0";
            }
            return 0;
        }
        /// <summary>
        /// 获得文章内容
        /// </summary>
        private int GetArticle()
        {
            // The inner join on xn_Sort.id means an article whose SortID matches no sort row
            // returns nothing and is handled as not found.
            string MyCmdString = "select xn_Article.HtmlUrl, xn_Article.Title, xn_Article.Content, xn_Article.Author, xn_Article.Source, xn_Article.PicUrl, xn_Article.Keywords, xn_Article.Description, xn_Article.AddTime, xn_Article.UpdateTime, xn_Article.CollectUrl, xn_Sort.Caption from [xn_Article], [xn_Sort] where xn_Article.id="+ArticleID+" and xn_Sort.id=xn_Article.SortID";
            bool DataExist;
            SqlConnection ThisConnection = new SqlConnection(CMS.Config.DB.ConnectionString);
            ThisConnection.Open();
            SqlCommand ThisCommand = new SqlCommand(MyCmdString, ThisConnection);
            SqlDataReader ThisMyDataReader = ThisCommand.ExecuteReader();
            if (ThisMyDataReader.Read())
            {
                // Convert.ToString turns a DBNull column into an empty string, as does ToString on
                // CollectUrl, so NULL picture or source columns take the empty branches below.
                HtmlUrl = Convert.ToString(ThisMyDataReader["HtmlUrl"]);
                Title = Convert.ToString(ThisMyDataReader["Title"]);
                Content = Convert.ToString(ThisMyDataReader["Content"]);
                SortCaption = Convert.ToString(ThisMyDataReader["Caption"]);
                Source = Convert.ToString(ThisMyDataReader["Source"]);
                Author = Convert.ToString(ThisMyDataReader["Author"]);
                PicUrl = Convert.ToString(ThisMyDataReader["PicUrl"]);
                Keywords = Convert.ToString(ThisMyDataReader["Keywords"]);
                Description = Convert.ToString(ThisMyDataReader["Description"]);
                AddTime = Convert.ToString(ThisMyDataReader["AddTime"]);
                UpdateTime = Convert.ToString(ThisMyDataReader["UpdateTime"]);
                CollectUrl = ThisMyDataReader["CollectUrl"].ToString();
                DataExist = true;
            }
            else
            {
                DataExist = false;
            }
            ThisMyDataReader.Close();
            ThisMyDataReader.Dispose();
            ThisCommand.Dispose();
            ThisConnection.Close();
            ThisConnection.Dispose();
            if (DataExist == true)
            {
                this.Page.Title = Title;
                // The title links to the article's HtmlUrl; ResolveUrl turns a ~/ path into one
                // under the application root before it is attribute-encoded.
                lab_PageTitle.Text = "<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(HtmlUrl)) + "\" title=\"点击浏览已生成静态版本\">" + HttpUtility.HtmlEncode(Title) + "</a>";

                lit_AddTime.Text = AddTime;
                lit_Author.Text = Author;
                lit_Content.Text = Content;
                lit_Description.Text = Description;
                lit_Keywords.Text = Keywords;
                lit_Sort.Text = SortCaption;
                lit_Source.Text = Source;
                lit_UpdateTime.Text = UpdateTime;
                // An empty PicUrl shows a fixed text instead of an image tag.
                if (PicUrl != "")
                {
                    lit_PicUrl.Text = "<img src=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(PicUrl)) + "\" alt=\"\" />";
                }
                else
                {
                    lit_PicUrl.Text = "无图";
                }

                // Three outcomes: no value gives a fixed label, an absolute http or https address
                // becomes a link opening in a new window, and anything else, such as a relative
                // path, is shown only as encoded text.
                if (CollectUrl != "")
                {
                    if (IsWebUrl(CollectUrl))
                    {
                        lit_CollectUrl.Text = "<a href=\"" + HttpUtility.HtmlAttributeEncode(CollectUrl) + "\" title=\"点击察看被采集原文\" target=\"_blank\">" + HttpUtility.HtmlEncode(CollectUrl) + "</a>";
                    }
                    else
                    {
                        lit_CollectUrl.Text = HttpUtility.HtmlEncode(CollectUrl);
                    }
                }
                else
                {
                    lit_CollectUrl.Text = "手工";
                }
            }
            return 0;
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        #endregion
    }
}
