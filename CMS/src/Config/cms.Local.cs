/*
 * Reads pagination labels and previous/next article labels from the application's appSettings,
 * falling back to built-in Chinese texts when a key is missing or empty. Each method performs its
 * own lookup on every call, with no caching or shared state between them.
 */
using System.Configuration;

namespace CMS.Config
{
    /// <summary>
    /// 读取配置文件中本地设置信息(这里的设置依附于程序,所以如果放在数据库,当数据库失效后,程序也将无法运行)
    /// </summary>
    public static class Local
    {

        /// <summary>
        /// 获取第一页的分页标签内容
        /// </summary>
        public static string Gethtml_Index()
        { 
            // AppSettings.Get returns null for a missing key; IsNullOrEmpty treats that and an
            // empty value alike, so an entry set to "" also falls back to the default.
            string value = ConfigurationManager.AppSettings.Get("html_Index");
            if (string.IsNullOrEmpty(value))
            {
                value = "首页";
            }
            return value;
        }

        /// <summary>
        /// 获取非第一页的分页内容
        /// </summary>
        public static string Gethtml_PageNum()
        {
            string value = ConfigurationManager.AppSettings.Get("html_PageNum");
            if (string.IsNullOrEmpty(value))
            {
                // The default keeps a literal {N} token; this method returns it unchanged and
                // fills in no page number.
                value = "-第{N}页";
            }
            return value;
        }

        /// <summary>
        /// 获取上一页的分页内容
        /// </summary>
        public static string Gethtml_Previous()
        {
            string value = ConfigurationManager.AppSettings.Get("html_Previous");
            if (string.IsNullOrEmpty(value))
            {
                value = "上一页";
            }
            return value;
        }
        /// <summary>
        /// 获取下一页的分页内容
        /// </summary>
        public static string Gethtml_Next()
        {
            string value = ConfigurationManager.AppSettings.Get("html_Next");
            if (string.IsNullOrEmpty(value))
            {
                value = "下一页";
            }
            return value;
        }
        /// <summary>
        /// 获取尾页的分页内容
        /// </summary>
        public static string Gethtml_Last()
        {
            string value = ConfigurationManager.AppSettings.Get("html_Last");
            if (string.IsNullOrEmpty(value))
            {
                value = "尾页";
            }
            return value;
        }

        /// <summary>
        /// 获取上一篇标签内容
        /// </summary>
        public static string Gethtml_PreviousPian()
        {
            string value = ConfigurationManager.AppSettings.Get("html_PreviousPian");
            if (string.IsNullOrEmpty(value))
            {
                // The default ends with a full-width colon, so the separator comes as part of the
                // label text.
                value = "上一篇：";
            }
            return value;
        }
        /// <summary>
        /// 获取下一篇标签内容
        /// </summary>
        public static string Gethtml_NextPian()
        {
            string value = ConfigurationManager.AppSettings.Get("html_NextPian");
            if (string.IsNullOrEmpty(value))
            {
                value = "下一篇：";
            }
            return value;
        }
    }
}
