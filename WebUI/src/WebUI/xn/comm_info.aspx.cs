/*
 * Renders an info page from the query string: the "t" value becomes the browser title and heading,
 * and the "c" value becomes description text with optional links. GetID fills both fields, then
 * init parses the content and writes HTML into the literal. When the content contains '|', the
 * part before the first '|' is the description paragraph and the remaining pieces alternate
 * between link target and link text.
 */
using FredCK.FCKeditorV2;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using rallarix.fun;

namespace WebUI.xn
{
    public class comm_info : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected Literal lit_ShuoMing;

        /// <summary>
        /// Both stay null until GetID runs, so init must call it before reading them.
        /// </summary>
        string info_Title = null;
        string info_Content = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            init();
        }


        private int init()
        {
            // ================================
            // 取 URL Query String
            // ================================
            GetID();


            if (info_Content != null)
            {
                int iInd = info_Content.IndexOf('|');
                if (iInd != -1)
                {
                    // ------------------
                    // 处理页面说明
                    // ------------------
                    //
                    string p = HttpUtility.HtmlEncode(info_Content.Substring(0, iInd));
                    info_Content = info_Content.Substring(iInd + 1);

                    string s2 = "";
                    bool bFlag = false;

                    // Pieces alternate: even positions open an anchor with the filtered target,
                    // odd ones add encoded text and close it. For example c = "Intro|help/faq|FAQ"
                    // yields "<p>Intro</p><p><a href=\"help/faq\">FAQ</a> </p>".
                    foreach (string s in info_Content.Split('|'))
                    {
                        if (bFlag)
                            s2 = s2 + HttpUtility.HtmlEncode(s) + "</a> ";
                        else
                            s2 = s2 + "<a href=\"" + HttpUtility.HtmlAttributeEncode(LinkTarget(s)) + "\">";

                        bFlag = !bFlag;
                    }

                    lit_ShuoMing.Text = "<p>" + p + "</p><p>" + s2 + "</p>";
                }
                else
                {
                    lit_ShuoMing.Text = "<p>" + HttpUtility.HtmlEncode(info_Content) + "</p>";
                }
            }

            // <title>
            this.Page.Title = HttpUtility.HtmlEncode(info_Title);

            //  h1 标题 名称
            lab_PageTitle.Text = HttpUtility.HtmlEncode(info_Title);

            return 0;
        }

        private static string LinkTarget(string url)
        {
            int colon = url.IndexOf(':');
            int stop = url.IndexOfAny(new[] { '/', '?', '#' });
            // No colon, or a '/', '?' or '#' before the first colon, means there is no scheme, so
            // "a/b:c" is kept as a relative link.
            if (colon == -1 || (stop != -1 && stop < colon))
                return url;
            string scheme = url.Substring(0, colon).Trim().ToLowerInvariant();
            if (scheme == "http" || scheme == "https" || scheme == "mailto" || scheme == "tel")
                return url;
            // Any other scheme, such as "javascript", is replaced by a bare "#" anchor.
            return "#";
        }

        private int GetID()
        {
            info_Title = QueryStringSet.GetString("t");
            info_Content = QueryStringSet.GetString("c");

            //解码
            info_Title = HttpUtility.UrlDecode(info_Title);
            info_Content = HttpUtility.UrlDecode(info_Content);


            return 0;
        }
    }
}
