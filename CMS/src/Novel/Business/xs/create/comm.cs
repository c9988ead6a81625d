/*
 * Shared by the page generators. GetNovelLabel reads one novel and its category caption into a
 * dictionary of lowercase labels, and the callers add their own labels to it. WriteHtml fills a
 * template with those labels and writes the file in Config.Charset.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using rallarix.fun;

namespace Novel.Business.xs.create
{
    /// <summary>
    /// 小说页面生成的共用方法
    /// </summary>
    internal static class comm
    {
        /// <summary>
        /// 读取小说的数据，作为模板标签（小写）的值；没有该小说返回null
        /// </summary>
        public static Dictionary<string, string> GetNovelLabel(string NovelID, ref SqlConnection conn)
        {
            Dictionary<string, string> Label = null;
            // The left join still returns a novel whose category row is missing; its Caption is
            // then DBNull, which ToString turns into an empty string.
            SqlCommand SqlComm = new SqlCommand("select top 1 xs_Novel.Name, xs_Novel.Author, xs_Novel.Summary, xs_Novel.UpdateTime, xs_Novel.StateName, xs_Novel.PicUrl, xs_Sort.Caption from [xs_Novel] left join [xs_Sort] on xs_Sort.id=xs_Novel.SortID where xs_Novel.id=@NovelID", conn);
            SqlComm.Parameters.AddWithValue("@NovelID", NovelID);
            SqlDataReader dr = SqlComm.ExecuteReader();
            if (dr.Read())
            {
                Label = new Dictionary<string, string>();
                // Keys are lowercase because WriteHtml lowercases each template label before
                // looking it up.
                Label["pagetitle"] = Label["name"] = dr["Name"].ToString();
                Label["author"] = dr["Author"].ToString();
                Label["summary"] = dr["Summary"].ToString();
                Label["updatetime"] = dr["UpdateTime"].ToString();
                Label["statename"] = dr["StateName"].ToString();
                Label["picurl"] = dr["PicUrl"].ToString();
                Label["sortcaption"] = dr["Caption"].ToString();
            }
            dr.Close();
            dr.Dispose();
            SqlComm.Dispose();
            return Label;
        }

        /// <summary>
        /// 把模板中的{$标签$}换成对应的值（不分大小写），不认识的标签原样保留，写到path
        /// </summary>
        public static void WriteHtml(string path, string Templet, Dictionary<string, string> Label)
        {
            string Value;
            foreach (string XNLabel in TextSet.GetAllMidStr(Templet, "{$", "$}", false))
            {
                // Example: {$ Name $} in the template is trimmed and lowercased to name and
                // matched; its exact text, spaces included, is then replaced everywhere it
                // appears.
                if (Label.TryGetValue(XNLabel.Trim().ToLower(), out Value))
                {
                    Templet = Templet.Replace("{$" + XNLabel + "$}", Value);
                }
            }
            // The target folder is created first so that a novel's first page can be written.
            FileSet.CreateDirectory(FileSet.GetFilePath(path));
            FileSet.WriteTextFile(path, Templet, Config.Charset);
        }
    }
}
