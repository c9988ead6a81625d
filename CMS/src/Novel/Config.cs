/*
 * Holds the novel module's settings, each read once from appSettings with a fallback taken from
 * CMS.Config. The template file paths are built from TempletPath, so TempletPath must stay
 * declared above them. Static fields initialize in textual order, and a later declaration would
 * still be null when the paths are built, leaving them without a folder.
 */
using System.Configuration;

namespace Novel
{
    /// <summary>
    /// 小说模块设置：读取web.config文件中的appSettings，未设置时使用默认值（与CMS.Config相同的方式）
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// 小说数据库连接（xs_ConnectionString），默认与CMS相同
        /// </summary>
        public static readonly string ConnectionString = Get("xs_ConnectionString", CMS.Config.DB.ConnectionString);

        /// <summary>
        /// 模板与生成页面的编码（xs_Charset），默认与CMS相同
        /// </summary>
        public static readonly string Charset = Get("xs_Charset", CMS.Config.Web.GetCharset());

        /// <summary>
        /// 小说模板文件夹（xs_TempletPath），默认为CMS模板文件夹下的xs
        /// </summary>
        public static readonly string TempletPath = Get("xs_TempletPath", CMS.Config.Img.TempletPath + "/xs");

        /// <summary>
        /// 生成的小说页面所在文件夹（xs_HtmlPath）：栏目页sort_ID.html，小说页ID/index.html，章节目录ID/list.html
        /// </summary>
        public static readonly string HtmlPath = Get("xs_HtmlPath", "~/book");

        /// <summary>
        /// 栏目列表页模板
        /// </summary>
        public static readonly string TempletSortList = TempletPath + "/sort_list.html";

        /// <summary>
        /// 小说基本信息页模板
        /// </summary>
        public static readonly string TempletNovelBasic = TempletPath + "/novel_basic.html";

        /// <summary>
        /// 章节目录页模板
        /// </summary>
        public static readonly string TempletChapterList = TempletPath + "/chapter_list.html";

        private static string Get(string key, string value)
        {
            // A missing or empty setting falls back to the default, so an empty value in
            // web.config cannot clear a setting.
            string s = ConfigurationManager.AppSettings.Get(key);
            return string.IsNullOrEmpty(s) ? value : s;
        }
    }
}
