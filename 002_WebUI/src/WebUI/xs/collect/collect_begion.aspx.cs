using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Novel.Database.Structure;
using Novel.Business.xs.collect;

namespace WebUI.xs.collect
{
    public class collect_begion : System.Web.UI.Page
    {
        private st_xs_Collect st_xs_Collect;
        //初始化采集器内容
        private void Init()
        {
            st_xs_Collect = new st_xs_Collect();
            st_xs_Collect.Charset = "gb2312"; //采集网站的字符集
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

            CollectSet.BeginCollectOneListPage("http://www.junzitang.com/files/article/toplastupdate/0/1.htm",ref st_xs_Collect);
        }
    }
}
