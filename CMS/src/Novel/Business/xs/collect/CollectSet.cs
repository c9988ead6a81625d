/*
 * Collects novels from another site and saves them. BeginCollectOneListPage fetches a list page,
 * narrows it to the list area and takes each novel URL from it. GetNovel parses that novel's page,
 * and op_xs_Novel.Insert either saves the novel or reports that it already exists. SaveChapterS
 * then walks the chapter index built by GetChapterIndex, fetching each unsaved chapter with
 * GetChapter and storing it. Every piece of a page is cut out between a left and a right marker
 * taken from the st_xs_Collect that is passed by reference through all calls. Progress and errors
 * are written as HTML to the current response, so the public entry point needs a live HttpContext.
 */
using System;
using System.Collections.Generic;
using System.Web;
using rallarix.fun;
using Novel.Database.Structure;
using Novel.Database.Operating;

namespace Novel.Business.xs.collect
{
    /// <summary>
    /// 小说采集：列表页 → 小说主页 → 章节目录页 → 章节页，各部分按st_xs_Collect的左右标识截取
    /// </summary>
    public static class CollectSet
    {
        /// <summary>
        /// 采集一个列表页链接的全部小说和章节并保存，进度写到当前页面。
        /// 已保存的小说按书名和作者找回，已保存过的章节（同一网址）不再采集。
        /// </summary>
        /// <returns>0完成，1取不到列表页，2列表区域为空</returns>
        public static int BeginCollectOneListPage(string ListUrl, ref st_xs_Collect st_xs_Collect)
        {
            // The response of the current request receives all progress lines; without a current
            // HttpContext this line throws.
            HttpResponse Response = HttpContext.Current.Response;
            string HtmlCode = Remote.GetHtmlCode(ListUrl, st_xs_Collect.Charset);
            if (string.IsNullOrEmpty(HtmlCode))
            {
                Response.Write("获取列表页" + Link(ListUrl) + "失败！请确定列表页URL是正确的，并且是可以访问的！<br />");
                return 1;
            }
            // Narrowing to the list area first keeps the novel-link markers from matching
            // elsewhere on the page; an empty result means the area markers were not found.
            HtmlCode = TextSet.GetMidStr(HtmlCode, st_xs_Collect.ListAreaLeft, st_xs_Collect.ListAreaRight);
            if (HtmlCode == "")
            {
                Response.Write("获取列表部分源码出错！<br />");
                return 2;
            }
            // Each novel link is resolved against ListUrl, so relative links on the list page
            // become full addresses.
            foreach (string NovelUrl in TextSet.GetAllMidUrlStr(HtmlCode, st_xs_Collect.PageUrlLeft, st_xs_Collect.PageUrlRight, ListUrl))
            {
                Response.Write("正在分析小说URL " + Link(NovelUrl) + "<br />");
                // Flushing after each line lets the browser show progress while the slow
                // collection goes on.
                Response.Flush();
                st_xs_Novel st_xs_Novel = new st_xs_Novel();
                string ErrorString = GetNovel(ref st_xs_Novel, NovelUrl, ref st_xs_Collect);
                // An empty ErrorString means the novel page gave at least a name; otherwise its
                // message is written below and the novel is skipped.
                if (ErrorString == "")
                {
                    st_xs_Novel.ID = op_xs_Novel.Insert(st_xs_Novel);
                    // Insert returns "0" when a novel with the same name and author is already
                    // stored, so the existing ID is looked up and its chapters are checked for new
                    // ones instead.
                    if (st_xs_Novel.ID == "0")
                    {
                        st_xs_Novel.ID = op_xs_Novel.GetID(st_xs_Novel.Name, st_xs_Novel.Author);
                        Response.Write("小说《" + HttpUtility.HtmlEncode(st_xs_Novel.Name) + "》已存在，下面检查更新章节<br />");
                    }
                    else
                    {
                        Response.Write("成功保存小说《" + HttpUtility.HtmlEncode(st_xs_Novel.Name) + "》下面开始采集章节<br />");
                    }
                    ErrorString = SaveChapterS(st_xs_Novel, ref st_xs_Collect);
                }
                // Writes the novel or chapter error, if any; an empty string writes nothing.
                Response.Write(ErrorString);
                Response.Flush();
            }
            // Failures of single novels appear only in the written output; the list page as a
            // whole still counts as done.
            return 0;
        }

        /// <summary>
        /// 按目录顺序采集保存小说尚未保存的章节，每保存一章写一行进度。
        /// 一章采集失败即停止，以免后面的章节先保存而打乱顺序（ID即章节顺序），下次采集再从这一章继续。
        /// </summary>
        /// <returns>错误信息，为空表示无错误</returns>
        private static string SaveChapterS(st_xs_Novel st_xs_Novel, ref st_xs_Collect st_xs_Collect)
        {
            string ErrorString = "";
            int Count = 0;
            // When the index yields no chapters, ErrorString is already set here and the loop
            // below does not run, so that message is what gets returned.
            List<string[]> ChapterS = GetChapterIndex(st_xs_Novel.NovelVolumeURLForCollect, ref st_xs_Collect, ref ErrorString);
            foreach (string[] Chapter in ChapterS)
            {
                // Chapters are matched by source URL within this novel, so a rerun skips the saved
                // ones and resumes at the first missing chapter.
                if (op_xs_Chapter.IsHave(st_xs_Novel.ID, Chapter[0]))
                {
                    continue;
                }
                st_xs_Chapter st_xs_Chapter = new st_xs_Chapter();
                ErrorString = GetChapter(ref st_xs_Chapter, Chapter[0], ref st_xs_Collect);
                if (ErrorString != "")
                {
                    // Returning here skips the summary line; chapters saved before this one stay
                    // in the database.
                    return ErrorString;
                }
                // GetChapter fills only FromUrl, Name and Content, so the novel ID and the volume
                // name from the index are added before saving.
                st_xs_Chapter.NovelID = st_xs_Novel.ID;
                st_xs_Chapter.VolumeName = Chapter[1];
                op_xs_Chapter.Insert(st_xs_Chapter);
                Count++;
                HttpContext.Current.Response.Write("保存章节 " + HttpUtility.HtmlEncode(Chapter[1] + " " + st_xs_Chapter.Name) + "<br />");
            }
            // Example: an index of 120 chapters with 100 already saved writes "共120章，新保存20章".
            if (ChapterS.Count > 0)
            {
                HttpContext.Current.Response.Write("《" + HttpUtility.HtmlEncode(st_xs_Novel.Name) + "》共" + ChapterS.Count + "章，新保存" + Count + "章<br />");
            }
            return ErrorString;
        }

        /// <summary>
        /// 分析小说主页，填写小说的书名、作者、简介、类别、更新时间、状态、封面和章节目录网址
        /// </summary>
        /// <returns>错误信息（HTML），为空表示成功</returns>
        public static string GetNovel(ref st_xs_Novel st_xs_Novel, string NovelUrl, ref st_xs_Collect st_xs_Collect)
        {
            string HtmlCode = Remote.GetHtmlCode(NovelUrl, st_xs_Collect.Charset);
            if (string.IsNullOrEmpty(HtmlCode))
            {
                return "获取小说页" + Link(NovelUrl) + "失败！<br />";
            }
            // FromUrl is stored even when the fields below come out empty.
            st_xs_Novel.FromUrl = NovelUrl;
            // Fields whose markers are not found are left empty; only the name is checked below.
            st_xs_Novel.Name = GetText(HtmlCode, st_xs_Collect.NovelNameLeft, st_xs_Collect.NovelNameRight);
            st_xs_Novel.Author = GetText(HtmlCode, st_xs_Collect.NovelAuthorLeft, st_xs_Collect.NovelAuthorRight);
            st_xs_Novel.Summary = GetText(HtmlCode, st_xs_Collect.NovelSummaryLeft, st_xs_Collect.NovelSummaryRight);
            st_xs_Novel.SortName = GetText(HtmlCode, st_xs_Collect.NovelSortNameLeft, st_xs_Collect.NovelSortNameRight);
            st_xs_Novel.UpdateTime = GetText(HtmlCode, st_xs_Collect.NovelUpdateTimeLeft, st_xs_Collect.NovelUpdateTimeRight);
            st_xs_Novel.StateName = GetText(HtmlCode, st_xs_Collect.NovelStateNameLeft, st_xs_Collect.NovelStateNameRight);
            // The cover and chapter index URLs take the first match and are resolved against the
            // novel page URL.
            st_xs_Novel.PicUrl = GetUrl(HtmlCode, st_xs_Collect.NovelPicUrlLeft, st_xs_Collect.NovelPicUrlRight, NovelUrl);
            st_xs_Novel.NovelVolumeURLForCollect = GetUrl(HtmlCode, st_xs_Collect.NovelVolumeURLForCollectLeft, st_xs_Collect.NovelVolumeURLForCollectRight, NovelUrl);
            // Only the name is required; a novel with an empty author is still saved, and later
            // runs match it by its name with that empty author.
            if (st_xs_Novel.Name == "")
            {
                return "获取不到小说名称！" + Link(NovelUrl) + "<br />";
            }
            return "";
        }

        /// <summary>
        /// 章节目录页中的章节网址
        /// </summary>
        /// <param name="ErrorString">取不到章节时的错误信息</param>
        public static List<string> GetChapterUrlS(string VolumeUrl, ref st_xs_Collect st_xs_Collect, ref string ErrorString)
        {
            List<string> ChapterUrlS = new List<string>();
            // Volume names are dropped here; ErrorString is set by GetChapterIndex when no chapter
            // is found.
            foreach (string[] Chapter in GetChapterIndex(VolumeUrl, ref st_xs_Collect, ref ErrorString))
            {
                ChapterUrlS.Add(Chapter[0]);
            }
            return ChapterUrlS;
        }

        /// <summary>
        /// 章节目录页中的章节，每项为{章节网址, 分卷名}；设了分卷标识时按分卷切开，每段开头是卷名
        /// </summary>
        private static List<string[]> GetChapterIndex(string VolumeUrl, ref st_xs_Collect st_xs_Collect, ref string ErrorString)
        {
            List<string[]> ChapterS = new List<string[]>();
            // The page is fetched and narrowed to the chapter list area in one step; an empty
            // HtmlCode here ends the loop below at once.
            string HtmlCode = TextSet.GetMidStr(Remote.GetHtmlCode(VolumeUrl, st_xs_Collect.Charset), st_xs_Collect.ChapterUrlListLeft, st_xs_Collect.ChapterUrlListRight);
            // With VolumeNameLeft set, the area is split at each occurrence of it. Example:
            // "a<b>卷一</b>c<b>卷二</b>d" with markers <b> and </b> gives "a", "卷一</b>c" and
            // "卷二</b>d".
            string[] VolumeS = string.IsNullOrEmpty(st_xs_Collect.VolumeNameLeft) ? new string[] { HtmlCode } : HtmlCode.Split(new string[] { st_xs_Collect.VolumeNameLeft }, StringSplitOptions.None);
            for (int i = 0; i < VolumeS.Length && HtmlCode != ""; i++)
            {
                // Segment 0 lies before the first volume marker and gets no volume name; later
                // segments have the left marker put back so GetText can find the name, giving 卷一
                // and 卷二 in the example.
                string VolumeName = (i == 0) ? "" : GetText(st_xs_Collect.VolumeNameLeft + VolumeS[i], st_xs_Collect.VolumeNameLeft, st_xs_Collect.VolumeNameRight);
                foreach (string ChapterUrl in TextSet.GetAllMidUrlStr(VolumeS[i], st_xs_Collect.ChapterUrlLeft, st_xs_Collect.ChapterUrlRight, VolumeUrl))
                {
                    ChapterS.Add(new string[] { ChapterUrl, VolumeName });
                }
            }
            // The error is set only when no chapter at all is found; the list is returned either
            // way.
            if (ChapterS.Count == 0)
            {
                ErrorString = "获取章节目录" + Link(VolumeUrl) + "失败，或其中没有章节！<br />";
            }
            return ChapterS;
        }

        /// <summary>
        /// 采集一个章节页，填写章节名和内容
        /// </summary>
        /// <returns>错误信息（HTML），为空表示成功</returns>
        public static string GetChapter(ref st_xs_Chapter st_xs_Chapter, string ChapterUrl, ref st_xs_Collect st_xs_Collect)
        {
            string HtmlCode = Remote.GetHtmlCode(ChapterUrl, st_xs_Collect.Charset);
            if (string.IsNullOrEmpty(HtmlCode))
            {
                return "获取章节页" + Link(ChapterUrl) + "失败！<br />";
            }
            st_xs_Chapter.FromUrl = ChapterUrl;
            // The chapter name may come out empty; only the content is required.
            st_xs_Chapter.Name = GetText(HtmlCode, st_xs_Collect.ChapterNameLeft, st_xs_Collect.ChapterNameRight);
            // Content is kept as HTML rather than converted to text like the name.
            st_xs_Chapter.Content = TextSet.GetMidStr(HtmlCode, st_xs_Collect.ChapterContentLeft, st_xs_Collect.ChapterContentRight);
            if (st_xs_Chapter.Content == "")
            {
                return "获取不到章节内容！" + Link(ChapterUrl) + "<br />";
            }
            return "";
        }

        private static string GetText(string HtmlCode, string Left, string Right)
        {
            return TextSet.HtmlCode2Text(TextSet.GetMidStr(HtmlCode, Left, Right));
        }

        private static string GetUrl(string HtmlCode, string Left, string Right, string BaseUrl)
        {
            // 第一个标识之间的网址，按所在页面的网址补全
            List<string> UrlS = TextSet.GetAllMidUrlStr(HtmlCode, Left, Right, BaseUrl);
            // No match gives an empty string, which the caller stores as it is.
            return (UrlS.Count > 0) ? UrlS[0] : "";
        }

        private static string Link(string Url)
        {
            // The URL is encoded once and used both as the link target and as its visible text;
            // the link opens in a new window.
            Url = HttpUtility.HtmlEncode(Url);
            return "<a href=\"" + Url + "\" target=\"_blank\">" + Url + "</a>";
        }
    }
}
