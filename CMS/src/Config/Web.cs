/*
 * Supplies site-wide settings. The home URL and a keyword list are read once by the static
 * constructor and cached, while the other Get methods read appSettings on every call and fall back
 * to defaults when a key is missing or empty. Keywords come from the Value column of the Key table
 * in a Jet .mdb file under ~/xn/db, and comment filter words from a text file in the same folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using rallarix.fun;

namespace CMS.Config
{
    /// <summary>
    /// CMS网站设置工具类
    /// </summary>
    public static class Web
    {
        /// <summary>
        /// 获取网站——首页URL, 如http://www.web.com/，默认，在程序加载时，缓存，先不考虑修改问题
        /// </summary>
        private static string _WebIndexUrl;     //web.config文件中的appSettings添加xn_WebIndexUrl
        /// <summary>
        /// 获取网站——首页URL, 如http://www.web.com/
        /// </summary>
        public static string WebIndexUrl
        {
            get { return _WebIndexUrl; }
        }

        #region 网站全局设置
        /// <summary>
        /// 获取网站——网站,默认
        /// </summary>
        private static List<string> _WebKeywordsArr;
        /// <summary>
        /// 获取网站——网站
        /// </summary>
        public static List<string> WebKeywordsArr
        {
            get { return _WebKeywordsArr; }
        }

        /// <summary>
        /// Runs on first use of Web, including indirectly from Config.Img. If opening Keywords.mdb
        /// fails, the exception surfaces as TypeInitializationException and Web stays unusable for
        /// the rest of the app domain.
        /// </summary>
        static Web()
        {
            _WebIndexUrl = GetWebIndexUrl();
            _WebKeywordsArr = GetWebKeywordsArr();
        }

        /// <summary>
        /// 获取网站——首页URL
        /// </summary>
        /// <returns>首页URL</returns>
        public static string GetWebIndexUrl()
        {
            string WebIndexUrl = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WebIndexUrl");
            if (string.IsNullOrEmpty(WebIndexUrl))
            {
                WebIndexUrl = "~";
            }
            int len = WebIndexUrl.Length - 1;
            if (WebIndexUrl[len] == '/')
            {
                WebIndexUrl = WebIndexUrl.Substring(0, len);
            }
            return WebIndexUrl;
        }

        /// <summary>
        /// 获取网站名称
        /// </summary>
        /// <returns>网站名称</returns>
        public static string GetWebName()
        {
            // Read on every call, unlike WebIndexUrl; its value is also the fallback for the
            // title, keywords and description readers below.
            string WebName = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WebName");
            if (string.IsNullOrEmpty(WebName))
            {
                WebName = "Talnevia CMS";
            }

            return WebName;
        }

        /// <summary>
        /// 获取登录Session的key
        /// </summary>
        /// <returns>登录Session的key</returns>
        public static string GetUserIDSessionKey()
        {
            string UserIDSessionKey = System.Configuration.ConfigurationManager.AppSettings.Get("xn_UserIDSessionKey");
            if (string.IsNullOrEmpty(UserIDSessionKey))
            {
                UserIDSessionKey = "xn_UserID";
            }

            return UserIDSessionKey;
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns>编码</returns>
        public static string GetCharset()
        {
            // Passed as the encoding name when article pages are written; gb2312 is used when
            // unset.
            string Charset = System.Configuration.ConfigurationManager.AppSettings.Get("xn_Charset");
            if (string.IsNullOrEmpty(Charset))
            {
                Charset = "gb2312";
            }

            return Charset;
        }

        /// <summary>
        /// 获取站长EMAIL
        /// </summary>
        /// <returns>站长EMAIL</returns>
        public static string GetWebMasterEmail()
        {
            string WebMasterEmail = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WebMasterEmail");
            if (string.IsNullOrEmpty(WebMasterEmail))
            {
                WebMasterEmail = "webmaster@site.example";
            }

            return WebMasterEmail;
        }

        public static string GetWebIndexTitle()
        {
            string WebIndexTitle = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WebIndexTitle");
            if (string.IsNullOrEmpty(WebIndexTitle))
            {
                WebIndexTitle = GetWebName();
            }

            return WebIndexTitle;
        }

        public static string GetWebIndexKeywords()
        {
            string WebIndexKeywords = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WebIndexKeywords");
            if (string.IsNullOrEmpty(WebIndexKeywords))
            {
                WebIndexKeywords = GetWebName();
            }

            return WebIndexKeywords;
        }

        public static string GetWebIndexDescription()
        {
            string WebIndexDescription = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WebIndexDescription");
            if (string.IsNullOrEmpty(WebIndexDescription))
            {
                WebIndexDescription = GetWebName();
            }

            return WebIndexDescription;
        }

        #endregion


        /// <summary>
        /// 获取评论时需要过滤的关键字
        /// </summary>
        /// <returns></returns>
        public static string[] GetCommentBadWordS()
        {
            // Returns null rather than an empty array when the file text is null or empty, so
            // callers must check. Lines split only on "\r\n", so a file using bare "\n" stays one
            // entry; blank lines are dropped.
            string[] arr = null;
            string StrBadWord = FileSet.GetTextFile("~/xn/db/comment.txt", "utf-8");
            if (!string.IsNullOrEmpty(StrBadWord))
            {
                arr = StrBadWord.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            }

            return arr;
        }

        /// <summary>
        /// 获取需要前台显示的关键词
        /// </summary>
        /// <returns></returns>
        static List<string> GetWebKeywordsArr()
        {
            List<string> rList = new List<string>();
            // The Jet 4.0 OLE DB provider is available only to 32-bit processes, so a 64-bit
            // worker process cannot open this file.
            string connString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileSet.GetMapPath("~/xn/db/Keywords.mdb");
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(connString);
            string sql = "select [Value] from [Key]";
            conn.Open();
            System.Data.OleDb.OleDbCommand comm = new System.Data.OleDb.OleDbCommand(sql, conn);
            System.Data.OleDb.OleDbDataReader r = comm.ExecuteReader();

            while (r.Read())
            {
                // Every row's Value is kept as text in read order; a DBNull value becomes an empty
                // string.
                rList.Add(r["Value"].ToString());
            }

            r.Close();
            r.Dispose();
            comm.Dispose();
            conn.Close();
            conn.Dispose();

            return rList;
        }
    }
}
