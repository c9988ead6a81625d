/*
 * Holds one novel as CollectSet.GetNovel fills it from a novel page; op_xs_Novel.Insert saves
 * every field but ID, with SortName mapped to an xs_Sort id.
 */
namespace Novel.Database.Structure
{
    /// <summary>
    /// 表xs_Novel的一行：一部小说
    /// </summary>
    public class st_xs_Novel
    {
        public string ID;
        public string Name;                     //书名
        public string Author;                   //作者
        public string Summary;                  //内容简介
        public string SortName;                 //类别名称，保存时对应到xs_Sort
        public string UpdateTime;               //最后更新（采集网站所写）
        public string StateName;                //文章状态
        public string PicUrl;                   //封面图片网址
        public string NovelVolumeURLForCollect; //章节目录网址
        public string FromUrl;                  //小说主页网址
    }
}
