/*
 * Generates static article pages one batch per request and writes back a comma-separated status
 * string that the caller uses to request the next batch. GetID reads and normalises the
 * query-string parameters into fields. _Create then counts the matching articles to work out the
 * page total, reads one page of article IDs with their template paths, and renders each through
 * read.Do over one shared connection. A batch whose starting offset lies beyond CreateCount stops
 * early and reports MaxPage equal to NowPage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using CMS.Config;
using rallarix.fun;
using CMS.Business.comm;
using CMS.Business.xn.create;

namespace WebUI.xn.create
{
    /// <summary>
    /// 开始生成静态阅读页面
    /// </summary>
    public class readdo : System.Web.UI.Page
    {
        //输入变量
        private int SortID;//生成栏目编号
        private int NowPage;//生成起始页
        private int OneCount;//每页生成数
        private int CreateCount;//已生成文章数
        //传出变量
        private int MaxPage;//返回最大页数
        private string OrderBy;//排序字段
        private bool IsOrderASC;//是否升序
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Write(CreateBegin());
        }
        /// <summary>
        /// 开始生成静态阅读页面
        /// </summary>
        private string CreateBegin()
        {
            GetID();
            _Create();
            // GetID and _Create must run first because they fill every field used here; for
            // example, "40,3,10,5" means 40 created, page 3, 10 per page, 5 pages.
            return CreateCount.ToString() +  "," + NowPage.ToString() + "," + OneCount.ToString() + "," + MaxPage.ToString();
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns>0成功</returns>
        private int GetID()
        {
            SortID = Convert.ToInt32(QueryStringSet.GetInt("SortID"));
            CreateCount = Convert.ToInt32(QueryStringSet.GetInt("CreateCount"));
            NowPage = Convert.ToInt32(QueryStringSet.GetInt("NowPage"));
            OneCount = Convert.ToInt32(QueryStringSet.GetInt("OneCount"));
            OrderBy = QueryStringSet.GetString("OrderBy");
            // NowPage and OneCount are raised to at least 1; OneCount is later a divisor in the
            // page-count step.
            if (NowPage < 1)
            {
                NowPage = 1;
            }
            if (OneCount < 1)
            {
                OneCount = 1;
            }
            // Only the string "0" selects descending order; any other value gives ascending.
            if (QueryStringSet.GetInt("IsOrderASC") == "0")
            {
                IsOrderASC = false;
            }
            else
            {
                IsOrderASC = true;
            }
            // OrderBy is joined into the ORDER BY text, so it must be a bare identifier (letter or
            // underscore first, then letters, digits or underscores); otherwise it falls back to
            // xn_Article.ID. For example, "AddTime" becomes "xn_Article.AddTime".
            if (OrderBy == "" || !System.Text.RegularExpressions.Regex.IsMatch(OrderBy, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                OrderBy = "xn_Article.ID";
            }
            else
            {
                OrderBy = "xn_Article." + OrderBy;
            }
            return 0;
        }

        /// <summary>
        /// 生成静态阅读页面
        /// </summary>
        /// <returns>0成功</returns>
        private int _Create()
        {
            //防止刷新重复
            if (CreateCount > 0 && ((NowPage - 1) * OneCount) > CreateCount)
            {
                MaxPage = NowPage;
                //=====================全部生成完毕停止=========================
                return 1;
            }

            //只生成这个栏目及子栏目中的内容
            string SortSQL = "";
            if (SortID != 0)
            {
                // The filter is built only when GetMySort's list starts with a comma; otherwise
                // SortSQL stays empty and all sorts are included. For example, ",5,7,9" gives "
                // xn_Article.SortID in (5,7,9)" and ",5" gives " xn_Article.SortID=5".
                string SortIDLast = SortSet.GetMySort(SortID.ToString());
                if (SortIDLast[0] == ',')
                {
                    SortSQL = " xn_Article.SortID";
                    SortIDLast = SortIDLast.Substring(1);//去掉开头的，
                    if (SortIDLast.IndexOf(',') > 0)
                    {
                        SortSQL = SortSQL + " in (" + SortIDLast + ")";
                    }
                    else
                    {
                        SortSQL = SortSQL + "=" + SortIDLast;
                    }
                }
            }
            else
            {
                SortSQL = "";
            }

            SqlConnection conn;
            conn = new SqlConnection(DB.ConnectionString);
            conn.Open();

            string SQL = "select count(*) as ArticleCount from [xn_Article]";
            if (SortSQL != "")
            {
                SQL = SQL + " where " + SortSQL;
            }
            SqlCommand cmd = new SqlCommand(SQL, conn);
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                MaxPage = Convert.ToInt32(dr["ArticleCount"]); 
            }
            else
            {
                MaxPage = 0;
            }
            //获得文章列表
            dr.Close();
            // Ceiling division: 25 articles at 10 per page gives 3 pages, and 0 articles gives 0
            // pages.
            if (MaxPage % OneCount == 0)
            {
                MaxPage = MaxPage / OneCount;
            }
            else
            {
                MaxPage = MaxPage / OneCount + 1;
            }
            if (SortSQL != "")
            {
                SortSQL += " and ";
            }
            // The join between articles and sorts is always added, with " and " placed before it
            // only when a sort filter exists.
            SortSQL += "xn_Sort.id=xn_Article.SortID";
            // Each row carries the article's own template (ART) and its sort's template (SRT).
            dr = PageSet.GetPageDataReader(OneCount, NowPage, "xn_Article.id, xn_Article.ReadTemplet as ART, xn_Sort.ReadTemplet as SRT", @"[xn_Article], [xn_Sort]", OrderBy, IsOrderASC, SortSQL, ref cmd);

            string ID;
            string TempletPath;
            string charset = Web.GetCharset();
            string TempletContent = "";
            string OldTempletPath = "";
            read read = new read();

            List<string> IDField = new List<string>();
            List<string> TempletPathField = new List<string>();
            int ActualReadCount = 0;
            // Rows are first copied into lists and the reader is closed before any rendering, so
            // the connection has no open reader when read.Do uses it.
            for (int i = 0; i < OneCount; i++)
            {
                if (!dr.Read())
                {
                    break;//没有更多的信息
                }
                ID = dr["id"].ToString();
                TempletPath = dr["ART"].ToString();
                // An article with no template of its own falls back to its sort's template.
                if (TempletPath == "")
                {
                    TempletPath = dr["SRT"].ToString();
                }
                IDField.Add(ID);
                TempletPathField.Add(TempletPath);
                ActualReadCount = ActualReadCount + 1;
            }
            dr.Close(); dr.Dispose();
            cmd.Dispose();
            //读取信息后再生成文章

            for (int i = 0; i < ActualReadCount; i++)
            {
                ID = IDField[i];
                TempletPath = TempletPathField[i];
                // The template file is read again only when the path differs from the previous
                // row's, so consecutive articles that share a template reuse the loaded text.
                if (TempletPath != OldTempletPath)
                {
                    OldTempletPath = TempletPath;
                    TempletContent = FileSet.GetTextFile(TempletPath, charset);
                }
                read.Do(ID, TempletContent, ref conn, this.Page);

            }

            conn.Close(); conn.Dispose();
            return 0;
        }
    }
}
