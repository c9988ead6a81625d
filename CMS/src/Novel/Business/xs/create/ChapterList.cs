/*
 * Builds the chapter index page for one novel. comm.GetNovelLabel supplies the novel's labels, and
 * the chapters are read in ID order on the caller's open connection and grouped into one list per
 * volume. comm.WriteHtml then fills the template and writes list.html in the novel's folder.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI;

namespace Novel.Business.xs.create
{
    /// <summary>
    /// 小说章节目录页，写到Config.HtmlPath/小说ID/list.html
    /// </summary>
    public class ChapterList
    {
        /// <summary>
        /// 生成章节目录页：小说的标签（同NovelBasic）、NovelUrl和ChapterList（按分卷列出的章节名）
        /// </summary>
        /// <returns>0生成，1没有该小说</returns>
        public int Do(string NovelID, string Templet, ref SqlConnection conn, Page page)
        {
            Dictionary<string, string> Label = comm.GetNovelLabel(NovelID, ref conn);
            if (Label == null)
            {
                return 1;
            }
            // The index page sits in the same folder as index.html, so the link back is relative.
            Label["novelurl"] = "index.html";
            string List = "";
            // null marks that no chapter has been read yet, which is different from a chapter
            // whose volume name is empty.
            string VolumeName = null;
            SqlCommand SqlComm = new SqlCommand("select VolumeName, Name from [xs_Chapter] where NovelID=@NovelID order by id", conn);
            SqlComm.Parameters.AddWithValue("@NovelID", NovelID);
            SqlDataReader SqlReader = SqlComm.ExecuteReader();
            while (SqlReader.Read())
            {
                // 分卷名变化时结束上一卷的列表，开始新的一卷
                if (SqlReader["VolumeName"].ToString() != VolumeName)
                {
                    if (VolumeName != null)
                    {
                        List += "</ul>\r\n";
                    }
                    VolumeName = SqlReader["VolumeName"].ToString();
                    // Example: chapters a and b in 卷一, then c in 卷二, give <h3>卷一</h3><ul> a b
                    // </ul><h3>卷二</h3><ul> c, and the closing after the loop adds the last </ul>.
                    // An empty volume name gets a list without a heading.
                    List += (VolumeName == "" ? "" : "<h3>" + VolumeName + "</h3>\r\n") + "<ul>\r\n";
                }
                List += "\t<li>" + SqlReader["Name"].ToString() + "</li>\r\n";
            }
            SqlReader.Close();
            SqlReader.Dispose();
            SqlComm.Dispose();
            // With no chapters VolumeName is still null, so the list label stays empty.
            Label["chapterlist"] = (VolumeName == null) ? "" : List + "</ul>";
            comm.WriteHtml(Config.HtmlPath + "/" + NovelID + "/list.html", Templet, Label);
            return 0;
        }
    }
}
