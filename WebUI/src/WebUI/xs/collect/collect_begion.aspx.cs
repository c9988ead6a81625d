/*
 * Scrapes a remote novel site on every page load. Init fills a st_xs_Collect with the site's
 * charset, the list-page URL pattern with its ID range, and left/right text markers for each
 * field. Page_Load then runs CollectSet.BeginCollectOneListPage on the first list page and
 * CollectOneNovel on one novel page. CollectOneNovel parses the novel page, inserts the novel or
 * looks up the existing row, gets chapter URLs from the volume page, and fetches each chapter. It
 * writes progress and chapter text to the response and flushes as it goes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Novel.Database.Structure;
using Novel.Business.xs.collect;

namespace WebUI.xs.collect
{
    public class collect_begion : System.Web.UI.Page
    {
        /// <summary>
        /// Built by Init and passed by reference to every CollectSet call, so those calls may read
        /// it or change it.
        /// </summary>
        private st_xs_Collect st_xs_Collect;
        //初始化采集器内容
        private void Init()
        {
            st_xs_Collect = new st_xs_Collect();
            st_xs_Collect.Charset = "gb2312"; //采集网站的字符集
            // {$ID} is the part of this pattern that varies between list pages; the bounds set
            // next, 1 and 239, are stored as strings.
            st_xs_Collect.ListPaingUrl = "http://www.junzitang.com/files/article/toplastupdate/0/{$ID}.htm";
            st_xs_Collect.ListPaingIDLeft = "1";
            st_xs_Collect.ListPaingIDRight = "239";

            //START 列表页应用
            st_xs_Collect.ListAreaLeft = "</table> <table class=\"grid\" width=\"100%\" align=\"center\" style=\"margin-top:10px\"> ";
            st_xs_Collect.ListAreaRight = "<div class=\"pagelink\" id=\"pagelink\">";

            st_xs_Collect.PageUrlLeft = "<td class=\"odd\"><a href=\"";
            st_xs_Collect.PageUrlRight = "\"";
            //OVER 列表页应用
            //START 文章页应用
            st_xs_Collect.NovelNameLeft = "<h1 class=\"articlename\" style=\"display:inline\">";
            st_xs_Collect.NovelNameRight = "</h1>";


            st_xs_Collect.NovelAuthorLeft = "本书作者：</strong>";
            st_xs_Collect.NovelAuthorRight = "</td>";


            st_xs_Collect.NovelSummaryLeft = "</strong>内容简介：";
            st_xs_Collect.NovelSummaryRight = "</div>";


            st_xs_Collect.NovelSortNameLeft = "本书类别：</strong>";
            st_xs_Collect.NovelSortNameRight = "</td>";

            st_xs_Collect.NovelUpdateTimeLeft = "最后更新：</strong>";
            st_xs_Collect.NovelUpdateTimeRight = "</td>";


            st_xs_Collect.NovelStateNameLeft = "文章状态：</strong>";
            st_xs_Collect.NovelStateNameRight = "</td>";

            st_xs_Collect.NovelPicUrlLeft = "<img class=\"picborder\" src=\"";
            st_xs_Collect.NovelPicUrlRight = "\"";

            st_xs_Collect.NovelVolumeURLForCollectLeft = "<div style=\"padding-top:5px\"> <a href=\"";
            st_xs_Collect.NovelVolumeURLForCollectRight = "\"><img";

            //OVER

            //START 章节页应用

            st_xs_Collect.ChapterUrlListLeft = "<table border=\"0\" align=\"center\" cellpadding=\"3\" cellspacing=\"1\" class=\"acss\">";
            st_xs_Collect.ChapterUrlListRight = "</table>";


            st_xs_Collect.VolumeNameLeft = "<div class=\"dvcss\">";
            st_xs_Collect.VolumeNameRight = "</div>";


            st_xs_Collect.ChapterUrlLeft = "<div class=\"dccss\"><a href=\"";
            st_xs_Collect.ChapterUrlRight = "\"";



            st_xs_Collect.ChapterNameLeft = "<div id=\"title\">";
            st_xs_Collect.ChapterNameRight = "</div>";


            st_xs_Collect.ChapterContentLeft = "<div id=\"content\">";
            st_xs_Collect.ChapterContentRight = "<script type=\"text/javascript\" src=\"/ad/3.js\"></script>";


            //OVER 章节页应用
        }



        protected void Page_Load(object sender, EventArgs e)
        {
            Init();

            // Both URLs are fixed, so every request to this page, including a postback, repeats
            // the same list-page and novel collection.
            CollectSet.BeginCollectOneListPage("http://www.junzitang.com/files/article/toplastupdate/0/1.htm",ref st_xs_Collect);
            CollectOneNovel("http://www.junzitang.com/files/article/info/24/24570.htm", ref st_xs_Collect);
        }

        /// <summary>
        /// 根据小说的主页URL采集小说和章节
        /// </summary>
        /// <param name="FromUrl">小说主页URL</param>
        /// <param name="st_xs_Collect">采集设置结构</param>
        /// <returns>错误信息，为空表示采集过程无错误</returns>
        private string CollectOneNovel(string FromUrl, ref Novel.Database.Structure.st_xs_Collect st_xs_Collect)
        {
            // Starts as null rather than empty; string += on null still yields the appended text,
            // so chapter errors collect correctly later.
            string ErrorString = null;
            Response.Write("========================================================<br />");

            //一、分析小说主页
            Response.Write("正在分析小说URL <a href=\"" + FromUrl + "\" target=\"_blank\">" + FromUrl + "</a><br />");
            Response.Flush();
            Novel.Database.Structure.st_xs_Novel st_xs_NovelNew = new Novel.Database.Structure.st_xs_Novel();
            ErrorString = Novel.Business.xs.collect.CollectSet.GetNovel(ref st_xs_NovelNew, FromUrl, ref st_xs_Collect);
            // Any result other than "" stops the run here, before the novel is inserted.
            if (ErrorString != "")
            {
                Response.Write(ErrorString);
                return ErrorString;
            }

            //二、采集小说列表，保存小说
            Response.Write("正在采集小说《<a href=\"" + FromUrl + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(st_xs_NovelNew.Name) + "</a>》<br />");
            Response.Flush();
            // Insert returning "0" is taken to mean the novel already exists, and the ID is then
            // looked up by name and author so st_xs_NovelNew.ID holds the existing row's ID.
            st_xs_NovelNew.ID = Novel.Database.Operating.op_xs_Novel.Insert(st_xs_NovelNew);

            if (st_xs_NovelNew.ID == "0")
            {
                st_xs_NovelNew.ID = Novel.Database.Operating.op_xs_Novel.GetID(st_xs_NovelNew.Name, st_xs_NovelNew.Author);
                Response.Write("小说《"+ HttpUtility.HtmlEncode(st_xs_NovelNew.Name) +"》已存在，下面检查更新章节<br />");
            }
            else
            {
                Response.Write("成功保存小说《" + HttpUtility.HtmlEncode(st_xs_NovelNew.Name) + "》下面开始采集章节<br />");
            }
            Response.Flush();

            //三、采集章节首页，获得章节列表
            List<string> ChapterUrlS = new List<string>();
            // Chapter URLs come from the volume page URL that GetNovel stored in
            // NovelVolumeURLForCollect. An empty list ends the run and returns whatever error text
            // GetChapterUrlS left in ErrorString.
            ChapterUrlS = Novel.Business.xs.collect.CollectSet.GetChapterUrlS(st_xs_NovelNew.NovelVolumeURLForCollect,
                ref st_xs_Collect, ref ErrorString);
            if (ChapterUrlS.Count == 0)
            {
                Response.Write(ErrorString);
                return ErrorString;
            }

            //四、逐一章节进行采集保存
            foreach (string ChapterUrl in ChapterUrlS)
            {
                Response.Write("正在采集章节" + HttpUtility.HtmlEncode(ChapterUrl) + "<br />");

                Novel.Database.Structure.st_xs_Chapter st_xs_ChapterNew = new Novel.Database.Structure.st_xs_Chapter();
                // A failing chapter does not stop the loop: its error text is written, appended to
                // ErrorString, and the next chapter is tried. Content from successful chapters is
                // written to the response without HTML encoding.
                string ChapterError = Novel.Business.xs.collect.CollectSet.GetChapter(ref st_xs_ChapterNew, ChapterUrl, ref st_xs_Collect);
                if (ChapterError != "")
                {
                    Response.Write(ChapterError);
                    ErrorString += ChapterError;
                }
                else
                {
                    Response.Write(st_xs_ChapterNew.Content);
                }
            }
            // Returns the accumulated chapter errors; null or empty means no error was recorded.
            return ErrorString;
        }
    }
}
