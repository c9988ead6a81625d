/*
 * GetChapter fills FromUrl, Name and Content and SaveChapterS adds NovelID and VolumeName before
 * op_xs_Chapter.Insert; ID is never written.
 */
namespace Novel.Database.Structure
{
    /// <summary>
    /// 表xs_Chapter的一行：小说的一个章节
    /// </summary>
    public class st_xs_Chapter
    {
        public string ID;
        public string NovelID;
        public string VolumeName;               //分卷名
        public string Name;                     //章节名
        public string Content;                  //章节内容（HTML）
        public string FromUrl;                  //章节网址
    }
}
