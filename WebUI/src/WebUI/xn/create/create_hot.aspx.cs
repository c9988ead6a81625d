/*
 * Builds static HTML pages that list visible articles by hit count, 60 per page, in the "hot"
 * folder. The button handler counts the rows and works out the page count. It then keeps one
 * reader open and moves it forward across all pages, so each page takes the next 60 rows. Each
 * page gets a pagination block and is written to disk, and JinDu shows a link on success.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using rallarix.fun;
using CMS.Business.comm;
using CMS.Config;

namespace WebUI.xn.create
{
    public partial class create_hot : System.Web.UI.Page
    {
        /// <summary>
        /// Shared pagination builder, called once per generated page.
        /// </summary>
        PageSet pageset = new PageSet();
        string html_PageNum;//生成分页页面名称规则
        string WebName;//全局设置，网站名称
        string WebIndexUrl;//网站域名首页

        public create_hot()
        {
            // Title suffix template; its {N} is replaced with the page number on pages after the
            // first.
            html_PageNum = Local.Gethtml_PageNum();
            WebName = CMS.Config.Web.GetWebName();
            WebIndexUrl = Web.GetWebIndexUrl();
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void but_Begin_Click(object sender, EventArgs e)
        {
            //生成总分页数
            int pageCount = 0;
            string HtmlUrl, Title,UpdateTime;
            //生成静态页面文件内容
            string fileContent = "";

            // This app-relative path serves both as the target folder for FileSet and as the base
            // of the pagination links.
            string html_url = this.ResolveUrl("~/" + "hot");
            FileSet.CreateDirectory(html_url);

            // Uses the same Hide=0 filter as the later select, so the page count matches the rows
            // actually read.
            string sql = "select count(*) as ArticleCount from [xn_Article] where Hide=0";

            SqlConnection conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);

            SqlDataReader read = cmd.ExecuteReader();
            if (read.Read())
            {
                pageCount = Convert.ToInt32(read["ArticleCount"]);
            }
            read.Close();

            //没有任何记录，则返回空值
            if (pageCount == 0)
            {
                // With no visible articles nothing is written and JinDu keeps its text.
                read.Dispose();
                cmd.Dispose();
                conn.Dispose();
                return;
            }

            //计算总页数
            if (pageCount % 60 == 0)
            {
                pageCount = pageCount / 60;
            }
            else
            {
                // Ceiling division: 120 rows give 2 pages, while 125 give 125/60+1 = 3, the last
                // holding 5.
                pageCount = pageCount / 60 + 1;
            }

            sql = "Select HtmlUrl, Title, UpdateTime From [xn_Article] Where Hide=0 Order By Hits Desc";
            cmd.CommandText = sql;
            // The same command and connection are reused; highest Hits first, so page 1 holds the
            // most-read articles.
            read = cmd.ExecuteReader();
            
            //循环生成每个静态页面
            for (int i = 1; i <= pageCount; i++)
            {
                //开始生成页面内容
                fileContent = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n";
                fileContent += "<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n";
                fileContent += "<head>\r\n";
                fileContent += "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\" />\r\n";
                fileContent += "<title>Hot-" + WebName;
                if (i > 1)
                {
                    fileContent += html_PageNum.Replace("{N}", i.ToString());
                }
                fileContent += "</title>\r\n";
                fileContent += "</head>\r\n";
                fileContent += "<body>\r\n";

                fileContent += "<ul>";
                
                //读取每页指定记录
                for (int ic = 1; ic <= 60; ic++)
                {
                    //从数据库中读取记录

                    if (!read.Read()) break;
                    // On the last page the reader runs out before 60 rows, and the break leaves a
                    // shorter list.
                    Title = read["Title"].ToString();
                    HtmlUrl = read["HtmlUrl"].ToString();
                    UpdateTime = read["UpdateTime"].ToString();
                    fileContent += "<li>";
                    // The link is the site domain plus the resolved, attribute-encoded article
                    // URL; title and time are HTML-encoded.
                    fileContent += "<a href=\"" + WebIndexUrl + HttpUtility.HtmlAttributeEncode(this.ResolveUrl(HtmlUrl)) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Title) + "</a> [" + HttpUtility.HtmlEncode(UpdateTime) + "]";
                    fileContent += "</li>";
                }
                fileContent += "</ul>";

                fileContent += "<div id=\"pagination\">";
                // Arguments are page size, total pages, current page and the link base with a
                // trailing slash.
                fileContent += pageset.GetPaginationHtml(60, pageCount, i, WebIndexUrl + html_url + "/");
                fileContent += "</div>";

                fileContent += "</body>\r\n";
                fileContent += "</html>\r\n";

                //创建并写入文件开始
                //文件名
                if (i == 1)
                {
                    // Page 1 becomes the folder's index.html; later pages are p_N.html, for
                    // example p_3.html.
                    HtmlUrl = html_url + "/index.html";
                }
                else
                {
                    HtmlUrl = html_url + "/p_" + i.ToString() + ".html";
                }
                FileSet.WriteTextFile(HtmlUrl, fileContent);

            }

            read.Close();
            read.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();

            JinDu.Text = "<a href=\"" + html_url + "/index.html\" target=\"_blank\">成功 生成全站热点列表</a>";

        }
    }
}
