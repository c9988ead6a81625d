/*
 * Writes the page of one category. The caption is read first, then every novel in that category is
 * listed in ID order as a link to its own folder, and comm.WriteHtml writes the filled template as
 * sort_ID.html. Both queries run on the caller's open connection.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI;

namespace Novel.Business.xs.create
{
    /// <summary>
    /// 小说栏目列表页，写到Config.HtmlPath/sort_栏目ID.html
    /// </summary>
    public class Sort
    {
        /// <summary>
        /// 生成栏目列表页：标签PageTitle, SortCaption和NovelList（该栏目的小说，链接到各自的基本信息页）
        /// </summary>
        /// <returns>0生成，1没有该栏目</returns>
        public int Do(string SortID, string Templet, ref SqlConnection conn, Page page)
        {
            Dictionary<string, string> Label = new Dictionary<string, string>();
            SqlCommand SqlComm = new SqlCommand("select top 1 Caption from [xs_Sort] where id=@SortID", conn);
            SqlComm.Parameters.AddWithValue("@SortID", SortID);
            SqlDataReader SqlReader = SqlComm.ExecuteReader();
            if (SqlReader.Read())
            {
                Label["pagetitle"] = Label["sortcaption"] = SqlReader["Caption"].ToString();
            }
            SqlReader.Close();
            // No label means no category row matched, and nothing is written.
            if (Label.Count == 0)
            {
                SqlComm.Dispose();
                return 1;
            }
            string List = "";
            // The same command is reused, so the @SortID parameter carries over. The first reader
            // is closed above because a connection allows only one open reader unless MARS is
            // enabled.
            SqlComm.CommandText = "select id, Name, Author, StateName, UpdateTime from [xs_Novel] where SortID=@SortID order by id";
            SqlReader = SqlComm.ExecuteReader();
            while (SqlReader.Read())
            {
                // Links are relative: sort_ID.html sits in HtmlPath and each novel page is at
                // HtmlPath/ID/index.html.
                List += "\t<li><a href=\"" + SqlReader["id"].ToString() + "/index.html\">" + SqlReader["Name"].ToString() + "</a> "
                    + SqlReader["Author"].ToString() + " " + SqlReader["StateName"].ToString() + " " + SqlReader["UpdateTime"].ToString() + "</li>\r\n";
            }
            SqlReader.Close();
            SqlReader.Dispose();
            SqlComm.Dispose();
            // A category with no novels gets an empty label rather than an empty <ul>.
            Label["novellist"] = (List == "") ? "" : "<ul>\r\n" + List + "</ul>";
            comm.WriteHtml(Config.HtmlPath + "/sort_" + SortID + ".html", Templet, Label);
            return 0;
        }
    }
}
