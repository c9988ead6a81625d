/*
 * Generates a static HTML file for one stand-alone template record. Do loads the record's title,
 * keywords, description and output path from xn_One and ensures the output directory exists. It
 * then replaces each {$...$} label in the template text and writes the result in the site charset.
 * ReplaceXNLabel resolves labels from the fields loaded by Do, or through comm helpers that reuse
 * the caller's connection and page. Each Do call overwrites those fields, so labels resolve
 * against the most recently loaded record.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CMS.Config;
using rallarix.fun;

namespace CMS.Business.xn.create
{
    public class one
    {
        private string OneID;  //变量，独立模板的ID
        private string OneTitle;  //变量，独立模板的title
        private string OneKeywords;  //变量，独立模板的keywords
        private string OneDescription;  //变量，独立模板的description
        private string OneHtmlUrl;  //变量，独立模板生成路径及文件名（网站相对路径）
        private string WebIndexUrl;  //变量，网站首页URL（http://127.0.0.1/default.html）
        private string Charset;  //变量，编码
        private System.Web.UI.Page page;  //变量，当前页面的Page对象（此对象给getinc后面的函数使用，本函数无其他作用）

        /// <summary>
        /// 构造函数
        /// </summary>
        public one()
        {
            // The site URL and charset are read once at construction and reused for every Do call
            // on this instance.
            this.WebIndexUrl = Web.WebIndexUrl;
            this.Charset = Web.GetCharset();
        }

        /// <summary>
        /// 执行函数
        /// </summary>
        /// <param name="OneID">ID值</param>
        /// <param name="Templet">模板内容</param>
        /// <param name="conn">数据库连接对象</param>
        /// <param name="page">当前页面的Page对象（此对象给getinc后面的函数使用）</param>
        /// <returns>数值（0：成功；1：失败）</returns>
        public int Do(string OneID, string Templet, ref SqlConnection conn, System.Web.UI.Page page)
        {
            this.page = page;
            this.OneID = OneID;
            string sql = "select top 1 xn_One.Title as OneTitle, xn_One.Keywords as OneKeywords, xn_One.Description as OneDescription, xn_One.HtmlUrl as OneHtmlUrl from [xn_One] where xn_One.id=@ID";
            SqlCommand cmd = new SqlCommand(sql, conn);
            // A null ID is sent as DBNull, so the comparison matches no row and Do returns 1.
            cmd.Parameters.AddWithValue("@ID", (object)OneID ?? DBNull.Value);
            SqlDataReader dr = cmd.ExecuteReader();
            bool DataBool;
            if (dr.Read())
            {
                this.OneTitle = dr["OneTitle"].ToString();
                this.OneKeywords = dr["OneKeywords"].ToString();
                this.OneDescription = dr["OneDescription"].ToString();
                // ResolveUrl turns a "~/"-rooted path into an application-relative URL before it
                // is used as the output location.
                this.OneHtmlUrl = page.ResolveUrl(dr["OneHtmlUrl"].ToString());
                DataBool = true;
            }
            else
            {
                DataBool = false;
            }
            // The reader is closed before label replacement because the comm helpers run further
            // commands on the same connection, which by default allows only one open reader.
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            if (!DataBool)
            {
                return 1;
            }
            string HtmlPath = FileSet.GetFilePath(this.OneHtmlUrl);
            if (!string.IsNullOrEmpty(HtmlPath) && HtmlPath != "~")
            {
                FileSet.CreateDirectory(HtmlPath);
            }
            // Replace swaps every occurrence, so a label repeated in the template is filled on its
            // first pass. For example, "<title>{$pagetitle$}</title>" with OneTitle "About"
            // becomes "<title>About</title>".
            System.Collections.Generic.List<string> list = TextSet.GetAllMidStr(Templet, "{$", "$}", false);
            for (int i = 0; i < list.Count; i++)
            {
                Templet = Templet.Replace("{$" + list[i].ToString() + "$}", ReplaceXNLabel(list[i].ToString(), ref conn));
            }
            FileSet.WriteTextFile(this.OneHtmlUrl, Templet, this.Charset);
            return 0;
        }

        /// <summary>
        /// 把XNLable（内容如{$pagetitle$}、{$getxhtx(参数1,参数2)$}）替换为数据（使用后面的函数获得数据）。
        /// </summary>
        /// <param name="XNLable">模板内容中可能包含的标签文本（如{$pagetitle$}）</param>
        /// <param name="conn">数据库连接对象</param>
        /// <returns>标签文本被替换后的字符串。</returns>
        private string ReplaceXNLabel(string XNLable, ref SqlConnection conn)
        {
            System.Collections.Generic.List<string> label = comm.GetXNLabel(XNLable);
            string CheckLable = label[0].ToString().ToLower();
            switch (CheckLable)
            {
                case "pagetitle":
                    {
                        XNLable = this.OneTitle;
                        break;
                    }
                case "keywords":
                    {
                        XNLable = this.OneKeywords;
                        break;
                    }
                case "description":
                    {
                        // Only the description passes through HtmlCode2Text; the title and
                        // keywords are inserted as stored.
                        XNLable = TextSet.HtmlCode2Text(this.OneDescription);
                        break;
                    }
                case "webindexurl":
                    {
                        XNLable = this.WebIndexUrl;
                        break;
                    }
                case "getxhtx":
                    {
                        // This case needs at least 11 entries, with numbers at positions 1, 2 and
                        // 7 to 10. Otherwise indexing or Convert.ToInt32 throws.
                        XNLable = comm.GetXHTX(System.Convert.ToInt32(label[1]), System.Convert.ToInt32(label[2]), label[3].ToString(), label[4].ToString(), label[5].ToString(), label[6].ToString(), System.Convert.ToInt32(label[7]), System.Convert.ToInt32(label[8]), System.Convert.ToInt32(label[9]), System.Convert.ToInt32(label[10]), ref conn, this.page);
                        break;
                    }
                case "getsortartlist":
                    {
                        int CountLable = label.Count;
                        // With any other count, XNLable keeps its bare inner text. Do then
                        // replaces "{$x$}" with "x", which strips the braces from the output.
                        if (CountLable != 10)
                        {
                            break;
                        }
                        XNLable = comm.GetSortArtList(System.Convert.ToInt32(label[1]), System.Convert.ToInt32(label[2]), label[3].ToString(), label[4].ToString(), label[5].ToString(), System.Convert.ToInt32(label[6]), label[7].ToString(), label[8].ToString(), label[9].ToString(), ref conn, this.page);
                        break;
                    }
                default:
                    {
                        // Unknown labels are rewrapped, so the Replace in Do leaves them in the
                        // output exactly as written.
                        XNLable = "{$" + XNLable + "$}";
                        break;
                    }
            }
            return XNLable;
        }
    }
}
