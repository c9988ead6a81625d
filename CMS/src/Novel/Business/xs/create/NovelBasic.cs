/*
 * Writes the basic information page of one novel. Labels come from comm.GetNovelLabel and a link
 * to list.html is added; comm.WriteHtml then writes the filled template as index.html in the
 * novel's folder, and an unknown novel writes nothing.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI;

namespace Novel.Business.xs.create
{
    /// <summary>
    /// 小说基本信息页，写到Config.HtmlPath/小说ID/index.html
    /// </summary>
    public class NovelBasic
    {
        /// <summary>
        /// 生成小说基本信息页：标签PageTitle, Name, Author, Summary, SortCaption, UpdateTime, StateName, PicUrl, ChapterListUrl
        /// </summary>
        /// <returns>0生成，1没有该小说</returns>
        public int Do(string NovelID, string Templet, ref SqlConnection conn, Page page)
        {
            Dictionary<string, string> Label = comm.GetNovelLabel(NovelID, ref conn);
            if (Label == null)
            {
                return 1;
            }
            Label["chapterlisturl"] = "list.html";
            comm.WriteHtml(Config.HtmlPath + "/" + NovelID + "/index.html", Templet, Label);
            return 0;
        }
    }
}
