/*
 * String helpers for pages and scraped HTML: an integer check, text cut out between two markers,
 * links made absolute, HTML reduced to plain text, keyword matching and IP masking.
 * GetAllMidUrlStr resolves the spans GetAllMidStr finds against a base URL. The length overload of
 * HtmlCode2Text cuts the plain-text result, and IsHaveBadWordS runs GetKeywordsFromString over an
 * array. No state is shared.
 */
namespace rallarix.fun
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Web;

    public class TextSet
    {
        public static bool IsInteger(string s)
        {
            // Digits with an optional leading minus, and small enough for Int32.
            int n;
            // The pattern turns away forms TryParse would take, such as " 5" or "+5"; TryParse
            // then rejects values past Int32, such as "2147483648".
            return (s != null) && Regex.IsMatch(s, "^-?[0-9]+$") && int.TryParse(s, out n);
        }

        public static string GetMidStr(string src, string left, string right)
        {
            // Text between the first left marker and the right marker after it; "" if not found.
            if (string.IsNullOrEmpty(src))
            {
                return "";
            }
            // Ordinal search; an empty left matches at 0, so the result runs from the start to the
            // first right.
            int l = src.IndexOf(left, StringComparison.Ordinal);
            if (l < 0)
            {
                return "";
            }
            l += left.Length;
            // The right marker is sought after the left one, so both may be equal: "a|b|c" with
            // "|" and "|" gives "b".
            int r = src.IndexOf(right, l, StringComparison.Ordinal);
            if (r < 0)
            {
                return "";
            }
            return src.Substring(l, r - l);
        }

        public static List<string> GetAllMidStr(string src, string left, string right, bool withMarkers)
        {
            // Every non-overlapping left...right span, in order.
            List<string> list = new List<string>();
            // An empty left matches at every position; with an empty right as well, pos would
            // never advance.
            if (string.IsNullOrEmpty(src) || (left == ""))
            {
                return list;
            }
            int pos = 0;
            while (true)
            {
                int l = src.IndexOf(left, pos, StringComparison.Ordinal);
                if (l < 0)
                {
                    break;
                }
                int r = src.IndexOf(right, l + left.Length, StringComparison.Ordinal);
                if (r < 0)
                {
                    break;
                }
                string s = src.Substring(l + left.Length, r - l - left.Length);
                list.Add(withMarkers ? left + s + right : s);
                // Resuming after the right marker keeps spans apart: "<b>x</b><b>y</b>" gives x
                // and y.
                pos = r + right.Length;
            }
            return list;
        }

        public static List<string> GetAllMidUrlStr(string src, string left, string right, string baseUrl)
        {
            // Each hit made absolute against baseUrl; only http(s) links, no duplicates.
            List<string> list = new List<string>();
            // baseUrl must be absolute; the Uri constructor throws otherwise.
            Uri b = new Uri(baseUrl);
            foreach (string s in GetAllMidStr(src, left, right, false))
            {
                Uri u;
                string href = HttpUtility.HtmlDecode(s.Trim().Trim('"', '\'').Trim());
                if (Uri.TryCreate(b, href, out u) && ((u.Scheme == "http") || (u.Scheme == "https")))
                {
                    string url = u.ToString();
                    if (!list.Contains(url))
                    {
                        list.Add(url);
                    }
                }
            }
            return list;
        }

        public static string HtmlCode2Text(string html)
        {
            // Drops scripts, styles, comments and tags; &nbsp; becomes a space.
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            // Scripts and styles go with their content first; the tag pass alone would leave their
            // code as text.
            html = Regex.Replace(html, @"<(script|style)\b[\s\S]*?</\1\s*>", "", RegexOptions.IgnoreCase);
            // Comments go before tags so a > inside a comment cannot split it.
            html = Regex.Replace(html, @"<!--[\s\S]*?-->", "");
            html = Regex.Replace(html, "<[^>]*>", "");
            return html.Replace("&nbsp;", " ").Trim();
        }

        public static string HtmlCode2Text(string html, int maxLength)
        {
            string s = HtmlCode2Text(html);
            // A maxLength of zero or below yields "".
            if (s.Length > maxLength)
            {
                s = s.Substring(0, Math.Max(maxLength, 0));
            }
            return s;
        }

        public static string GetKeywordsFromString(string text, List<string> keywords)
        {
            // The keywords found in text, joined with ",".
            List<string> found = new List<string>();
            foreach (string k in keywords)
            {
                // Case-sensitive; a keyword listed twice is reported once, in list order.
                if ((k != "") && text.Contains(k) && !found.Contains(k))
                {
                    found.Add(k);
                }
            }
            return string.Join(",", found.ToArray());
        }

        public static string SetIPLastBit(string ip, string mask)
        {
            // "a.b.c.d" -> "a.b.c." + mask
            return ip.Substring(0, ip.LastIndexOf('.') + 1) + mask;
        }

        public static string IsHaveBadWordS(string text, string[] badWords)
        {
            // The bad words found in text, joined with ","; "" when clean or there is no list.
            return (badWords == null) ? "" : GetKeywordsFromString(text, new List<string>(badWords));
        }
    }
}
