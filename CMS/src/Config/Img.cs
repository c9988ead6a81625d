/*
 * Holds image and template settings read from appSettings once, when the class is first used:
 * template root, check-code session key, picture root and URL, watermark options and thumbnail
 * size and mode. The static constructor calls one Get method per setting and caches each result,
 * and the read-only properties return the cached values, so later configuration changes are not
 * seen. Each Get method falls back to a built-in default when its key is missing or empty, or, for
 * integer settings, when TextSet.IsInteger rejects it.
 */
using rallarix.fun;

namespace CMS.Config
{
    /// <summary>
    /// CMS缩略图设置工具类
    /// </summary>
    public static class Img
    {
        /// <summary>
        /// 模板根文件夹, 如~/xn/templet_style/index
        /// </summary>
        public static string _TempletPath;

        /// <summary>
        /// 验证码session key
        /// </summary>
        private static string _CheckCodeSessionKey;

        /// <summary>
        /// 获取缩略图——灌溉路径, 如~/xn_pic/
        /// </summary>
        private static string _BeyondPicPath;
        /// <summary>
        /// 获取缩略图——URL, 如http://www.web.com
        /// </summary>
        private static string _ImgIndexUrl;

        /// <summary>
        /// 获取水印——水印类型,0是文字水印,1是图片水印
        /// </summary>
        private static int _WatermarkType;
        /// <summary>
        /// 获取水印——文字水印内容
        /// </summary>
        private static string _WatermarkText;
        /// <summary>
        /// 获取水印——水印字体的尺寸
        /// </summary>
        private static float _WatermarkTextSize;
        /// <summary>
        /// 获取水印——项读水印路径
        /// </summary>
        private static string _WatermarkPath;
        /// <summary>
        /// 获取水印——相对水印路径
        /// </summary>
        private static string _WatermarkPathXD;
        /// <summary>
        /// 获取水印——水印位置
        /// </summary>
        private static int _WatermarkStatus;
        /// <summary>
        /// 获取水印——水印透明度
        /// </summary>
        private static int _WatermarkTransparency;

        /// <summary>
        /// 获取缩略图——宽
        /// </summary>
        private static int _ThumbnailWidth;
        /// <summary>
        /// 获取缩略图——高
        /// </summary>
        private static int _ThumbnailHeight;
        /// <summary>
        /// 获取缩略图——生成方式
        /// </summary>
        private static int _ThumbnailMode;


        /// <summary>
        /// Runs once, on first use of any Img member. WatermarkPathXD and WatermarkPath each call
        /// GetTempletPath again instead of using _TempletPath, so assigning the public field later
        /// does not move the watermark.
        /// </summary>
        static Img()
        {
            _TempletPath = GetTempletPath();
            _CheckCodeSessionKey = GetCheckCodeSessionKey();
            _BeyondPicPath = GetBeyondPicPath();
            // With no xn_ImgIndexUrl set this touches Config.Web, whose static constructor opens
            // the keyword database; a failure there makes this initializer fail too, and every
            // later Img access throws TypeInitializationException.
            _ImgIndexUrl = GetImgIndexUrl();

            _WatermarkType = GetWatermarkType();
            _WatermarkText = GetWatermarkText();
            _WatermarkTextSize = GetWatermarkTextSize();
            _WatermarkPathXD = GetWatermarkPathXD();
            _WatermarkPath = GetWatermarkPath();
            _WatermarkStatus = GetWatermarkStatus();
            _WatermarkTransparency = GetWatermarkTransparency();

            _ThumbnailWidth = GetThumbnailWidth();
            _ThumbnailHeight = GetThumbnailHeight();
            _ThumbnailMode = GetThumbnailMode();
        }

        /// <summary>
        /// 模板根文件夹, 如~/xn/templet_style/index
        /// </summary>
        public static string TempletPath
        {
            // _TempletPath is a public field, so this returns whatever was last assigned to it,
            // not necessarily the configured value.
            get { return Img._TempletPath; }
        }

        /// <summary>
        /// 验证码session key
        /// </summary>
        public static string CheckCodeSessionKey
        {
            get { return Img._CheckCodeSessionKey; }
        }

        /// <summary>
        /// 获取缩略图——灌溉路径, 如~/xn_pic/
        /// </summary>
        public static string BeyondPicPath
        {
            get { return Img._BeyondPicPath; }
        }
        /// <summary>
        /// 获取缩略图——URL, 如http://www.web.com
        /// </summary>
        public static string ImgIndexUrl
        {
            get { return Img._ImgIndexUrl; }
        }

        /// <summary>
        /// 获取水印——水印类型,0是文字水印,1是图片水印
        /// </summary>
        public static int WatermarkType
        {
            get { return Img._WatermarkType; }
        }
        /// <summary>
        /// 获取水印——文字水印内容
        /// </summary>
        public static string WatermarkText
        {
            get { return Img._WatermarkText; }
        }
        /// <summary>
        /// 获取水印——水印字体的尺寸
        /// </summary>
        public static float WatermarkTextSize
        {
            get { return Img._WatermarkTextSize; }
        }
        /// <summary>
        /// 获取水印——项读水印路径
        /// </summary>
        public static string WatermarkPath
        {
            get { return Img._WatermarkPath; }
        }
        /// <summary>
        /// 获取水印——相对水印路径
        /// </summary>
        public static string WatermarkPathXD
        {
            get { return Img._WatermarkPathXD; }
        }
        /// <summary>
        /// 获取水印——水印位置
        /// </summary>
        public static int WatermarkStatus
        {
            get { return Img._WatermarkStatus; }
        }
        /// <summary>
        /// 获取水印——水印透明度
        /// </summary>
        public static int WatermarkTransparency
        {
            get { return Img._WatermarkTransparency; }
        }

        /// <summary>
        /// 获取缩略图——宽
        /// </summary>
        public static int ThumbnailWidth
        {
            get { return Img._ThumbnailWidth; }
        }
        /// <summary>
        /// 获取缩略图——高
        /// </summary>
        public static int ThumbnailHeight
        {
            get { return Img._ThumbnailHeight; }
        }
        /// <summary>
        /// 获取缩略图——生成方式
        /// </summary>
        public static int ThumbnailMode
        {
            get { return Img._ThumbnailMode; }
        }


        /// <summary>
        /// 获取模板根文件夹, 如~/xn/templet_style/index
        /// </summary>
        /// <returns></returns>
        private static string GetTempletPath()
        {
            // Reads xn_TempletPath, defaulting to ~/xn_m/talnevia, and removes a trailing slash so
            // callers can append "/..." without doubling it.
            string TempletPath = System.Configuration.ConfigurationManager.AppSettings.Get("xn_TempletPath");
            if (string.IsNullOrEmpty(TempletPath))
            {
                TempletPath = "~/xn_m/talnevia";
            }
            // The value is non-empty here, so the last index is valid; only one slash goes, e.g.
            // "~/t/" becomes "~/t" but "~/t//" becomes "~/t/".
            int len = TempletPath.Length - 1;
            if (TempletPath[len] == '/')
            {
                TempletPath = TempletPath.Substring(0, len);
            }
            return TempletPath;
        }

        /// <summary>
        /// 获取验证字符串Session key
        /// </summary>
        /// <returns></returns>
        private static string GetCheckCodeSessionKey()
        {
            // Only a missing or empty setting is replaced; any other value is used exactly as
            // written, spaces included.
            string CheckCodeSessionKey = System.Configuration.ConfigurationManager.AppSettings.Get("xn_CheckCodeSessionKey");
            if (string.IsNullOrEmpty(CheckCodeSessionKey))
            {
                CheckCodeSessionKey = "xn_CheckCode";
            }

            return CheckCodeSessionKey;
        }

        /// <summary>
        /// 获取缩略图根路径, 如~/xn_pic/
        /// </summary>
        /// <returns></returns>
        private static string GetBeyondPicPath()
        {
            // Same trimming rule as GetTempletPath: "~/xn_pic/" becomes "~/xn_pic".
            string BeyondPicPath = System.Configuration.ConfigurationManager.AppSettings.Get("xn_BeyondPicPath");
            if (string.IsNullOrEmpty(BeyondPicPath))
            {
                BeyondPicPath = "~/xn_pic";
            }
            int len = BeyondPicPath.Length - 1;
            if (BeyondPicPath[len] == '/')
            {
                BeyondPicPath = BeyondPicPath.Substring(0, len);
            }
            return BeyondPicPath;
        }
        /// <summary>
        /// 获取缩略图——URL, 如http://www.web.com
        /// </summary>
        /// <returns></returns>
        private static string GetImgIndexUrl()
        {
            // An empty setting falls back to the site home URL, which Web already stripped of a
            // trailing slash; a configured value is kept exactly as written, and the article
            // generator puts it directly before each picture path.
            string ImgIndexUrl = System.Configuration.ConfigurationManager.AppSettings.Get("xn_ImgIndexUrl");
            if (string.IsNullOrEmpty(ImgIndexUrl))
            {
                ImgIndexUrl = Web.WebIndexUrl;
            }
            return ImgIndexUrl;
        }

        /// <summary>
        /// 获取水印——水印类型,0是文字水印,1是图片水印
        /// </summary>
        /// <returns></returns>
        private static int GetWatermarkType()
        {
            string WatermarkType = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WatermarkType");
            // Whenever TextSet.IsInteger rejects the setting, "0" replaces it, so int.Parse below
            // parses the default; the status, transparency and thumbnail readers follow the same
            // pattern with their own defaults.
            if (!TextSet.IsInteger(WatermarkType))
            {
                WatermarkType = "0";
            }

            return int.Parse(WatermarkType);
        }
        /// <summary>
        /// 获取水印——文字水印内容
        /// </summary>
        /// <returns></returns>
        private static string GetWatermarkText()
        {
            // A missing key gives null, which becomes "" here, so WatermarkText is never null.
            string WatermarkText = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WatermarkText");
            if (string.IsNullOrEmpty(WatermarkText))
            {
                WatermarkText = "";
            }

            return WatermarkText;
        }
        /// <summary>
        /// 获取水印——水印字体的尺寸
        /// </summary>
        /// <returns></returns>
        private static float GetWatermarkTextSize()
        {
            string WatermarkTextSize = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WatermarkTextSize");
            if (string.IsNullOrEmpty(WatermarkTextSize))
            {
                WatermarkTextSize = "12";
            }

            // Only emptiness is checked above, so a non-numeric setting reaches float.Parse and
            // throws FormatException, which inside the static constructor surfaces as
            // TypeInitializationException. float.Parse also follows the current culture's decimal
            // separator.
            return float.Parse(WatermarkTextSize);
        }
        /// <summary>
        /// 获取水印——项读水印路径
        /// </summary>
        /// <returns></returns>
        private static string GetWatermarkPath()
        {
            // Maps the template-relative watermark path through FileSet.GetMapPath, rebuilding
            // that path from GetWatermarkPathXD rather than reading _WatermarkPathXD.
            return FileSet.GetMapPath(GetWatermarkPathXD());
        }
        /// <summary>
        /// 获取水印——相对水印路径
        /// </summary>
        /// <returns></returns>
        private static string GetWatermarkPathXD()
        {
            // The watermark image lives at a fixed place under the template root, for example
            // ~/xn_m/talnevia/watermark/watermark.gif when nothing is configured.
            return GetTempletPath() + "/watermark/watermark.gif";
        }
        /// <summary>
        /// 获取水印——水印位置
        /// </summary>
        /// <returns></returns>
        private static int GetWatermarkStatus()
        {
            string WatermarkStatus = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WatermarkStatus");
            if (!TextSet.IsInteger(WatermarkStatus))
            {
                WatermarkStatus = "9";
            }

            // No range check: any integer, negative ones included, is passed on as it stands.
            return int.Parse(WatermarkStatus);
        }
        /// <summary>
        /// 获取水印——水印透明度
        /// </summary>
        /// <returns></returns>
        private static int GetWatermarkTransparency()
        {
            string WatermarkTransparency = System.Configuration.ConfigurationManager.AppSettings.Get("xn_WatermarkTransparency");
            if (!TextSet.IsInteger(WatermarkTransparency))
            {
                WatermarkTransparency = "8";
            }

            // Defaults to 8; like the other integer settings, any integer value is accepted
            // without a range check.
            return int.Parse(WatermarkTransparency);
        }

        /// <summary>
        /// 获取缩略图——宽
        /// </summary>
        /// <returns></returns>
        private static int GetThumbnailWidth()
        {
            // Width and height default independently to 160, so setting only one key leaves the
            // other at 160.
            string ThumbnailWidth = System.Configuration.ConfigurationManager.AppSettings.Get("xn_ThumbnailWidth");
            if (!TextSet.IsInteger(ThumbnailWidth))
            {
                ThumbnailWidth = "160";
            }

            return int.Parse(ThumbnailWidth);
        }
        /// <summary>
        /// 获取缩略图——高
        /// </summary>
        /// <returns></returns>
        private static int GetThumbnailHeight()
        {
            string ThumbnailHeight = System.Configuration.ConfigurationManager.AppSettings.Get("xn_ThumbnailHeight");
            if (!TextSet.IsInteger(ThumbnailHeight))
            {
                ThumbnailHeight = "160";
            }

            return int.Parse(ThumbnailHeight);
        }
        /// <summary>
        /// 获取缩略图——生成方式
        /// </summary>
        /// <returns></returns>
        private static int GetThumbnailMode()
        {
            string ThumbnailMode = System.Configuration.ConfigurationManager.AppSettings.Get("xn_ThumbnailMode");
            if (!TextSet.IsInteger(ThumbnailMode))
            {
                ThumbnailMode = "3";
            }

            // Any integer is returned as it stands; the default applies only when the setting is
            // not an integer.
            return int.Parse(ThumbnailMode);
        }


    }
}
