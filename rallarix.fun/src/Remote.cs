namespace rallarix.fun
{
    using System;
    using System.IO;
    using System.Net;
    using System.Web;

    public class Remote
    {
        /// <summary>
        /// Overload that decodes the response as GB2312.
        /// </summary>
        public static string GetHtmlCode(string url)
        {
            return GetHtmlCode(url, "gb2312");
        }

        public static string GetHtmlCode(string url, string charset)
        {
            string str;
            MSXML2.XMLHTTP ixmlhttp = new MSXML2.XMLHTTPClass();
            // Synchronous request: send blocks until the response arrives, so readyState can be
            // checked right after.
            ixmlhttp.open("GET", url, false, null, null);
            ixmlhttp.setRequestHeader("Content-Type", "text/html; charset=" + charset);
            ixmlhttp.send(null);
            // Any state other than 4 (complete) yields an empty string.
            if (ixmlhttp.readyState == 4)
            {
                System.Text.Encoding encodeType = System.Text.Encoding.GetEncoding(charset);
                str = encodeType.GetString((byte[]) ixmlhttp.responseBody);
            }
            else
            {
                str = "";
            }
            // Runs on both paths before returning.
            ixmlhttp.abort();
            return str;
        }

        public static string GetClientIP()
        {
            // The first X-Forwarded-For entry when it is a valid address, else REMOTE_ADDR; "" with
            // no request.
            try
            {
                HttpRequest request = HttpContext.Current.Request;
                string ip = request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                IPAddress address;
                if (!string.IsNullOrEmpty(ip))
                {
                    ip = ip.Split(',')[0].Trim();
                    if (IPAddress.TryParse(ip, out address))
                    {
                        return ip;
                    }
                }
                ip = request.ServerVariables["REMOTE_ADDR"];
                return (ip == null) ? "" : ip;
            }
            catch
            {
                return "";
            }
        }

        public static bool SaveRemoteFile(string url, string path)
        {
            // The whole body is fetched before the file is written, so a failed download leaves
            // no file behind; an existing file is overwritten.
            try
            {
                byte[] data;
                using (WebClient client = new WebClient())
                {
                    data = client.DownloadData(url);
                }
                File.WriteAllBytes(path, data);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetHtmlCodeWithLogin(string url, string mustContain, string loginPageUrl, string loginPostUrl, string postData, string charset)
        {
            // One cookie jar for all requests. When the page lacks mustContain, the login page is
            // opened (for its cookies), the form is posted and the page fetched again. "" when it
            // still lacks mustContain or anything fails.
            try
            {
                CookieContainer cookies = new CookieContainer();
                string html = GetPage(url, null, null, cookies, charset);
                if (html.IndexOf(mustContain) < 0)
                {
                    GetPage(loginPageUrl, null, null, cookies, charset);
                    GetPage(loginPostUrl, postData, loginPageUrl, cookies, charset);
                    html = GetPage(url, null, null, cookies, charset);
                }
                return (html.IndexOf(mustContain) < 0) ? "" : html;
            }
            catch
            {
                return "";
            }
        }

        private static string GetPage(string url, string postData, string referer, CookieContainer cookies, string charset)
        {
            // GET, or a form POST when postData is given; throws on any failure.
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(charset);
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
            request.CookieContainer = cookies;
            request.Referer = referer;
            if (postData != null)
            {
                byte[] body = encoding.GetBytes(postData);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse) request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
