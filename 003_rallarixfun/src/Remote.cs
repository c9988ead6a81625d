namespace rallarix.fun
{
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
    }
}
