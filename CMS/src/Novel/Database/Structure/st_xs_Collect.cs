/*
 * Holds one site's collection settings: the charset used for every fetch and, for each field, a
 * left and a right marker whose enclosed text CollectSet takes from the page.
 */
namespace Novel.Database.Structure
{
    /// <summary>
    /// 小说采集设置：采集网站的编码和各部分的左右标识（取左标识与其后右标识之间的内容）
    /// </summary>
    public class st_xs_Collect
    {
        /// <summary>
        /// Passed to Remote.GetHtmlCode for list, novel, index and chapter pages alike.
        /// </summary>
        public string Charset;                  //采集网站的字符集

        //列表页
        public string ListPaingUrl;             //列表分页网址，{$ID}为页码
        public string ListPaingIDLeft;          //起始页码
        public string ListPaingIDRight;         //结束页码
        /// <summary>
        /// Narrows the list page before novel URLs are searched; no match ends collection with code
        /// 2.
        /// </summary>
        public string ListAreaLeft;             //列表区域
        public string ListAreaRight;
        /// <summary>
        /// Every match in the list area is a novel URL, resolved against the list page URL.
        /// </summary>
        public string PageUrlLeft;              //小说网址
        public string PageUrlRight;

        //小说页
        public string NovelNameLeft;            //书名
        public string NovelNameRight;
        public string NovelAuthorLeft;          //作者
        public string NovelAuthorRight;
        public string NovelSummaryLeft;         //内容简介
        public string NovelSummaryRight;
        public string NovelSortNameLeft;        //类别
        public string NovelSortNameRight;
        public string NovelUpdateTimeLeft;      //最后更新
        public string NovelUpdateTimeRight;
        public string NovelStateNameLeft;       //文章状态
        public string NovelStateNameRight;
        public string NovelPicUrlLeft;          //封面图片
        public string NovelPicUrlRight;
        /// <summary>
        /// Only the first match is used; it is saved as the novel's VolumeUrl.
        /// </summary>
        public string NovelVolumeURLForCollectLeft;   //章节目录网址
        public string NovelVolumeURLForCollectRight;

        //章节目录页与章节页
        public string ChapterUrlListLeft;       //章节列表区域
        public string ChapterUrlListRight;
        /// <summary>
        /// Left empty, the chapter area is not split into volumes and every chapter gets an empty
        /// volume name.
        /// </summary>
        public string VolumeNameLeft;           //分卷名（可不设）
        public string VolumeNameRight;
        public string ChapterUrlLeft;           //章节网址
        public string ChapterUrlRight;
        public string ChapterNameLeft;          //章节名
        public string ChapterNameRight;
        /// <summary>
        /// Kept as HTML; an empty result fails the chapter and stops collection for that novel.
        /// </summary>
        public string ChapterContentLeft;       //章节内容
        public string ChapterContentRight;
    }
}
