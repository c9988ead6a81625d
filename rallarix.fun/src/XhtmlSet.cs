/*
 * Rewrites HTML fragments with regular expressions: it drops line breaks, normalizes tags toward
 * XHTML, makes image sources absolute, rebuilds img tags, and strips tags, whole elements or
 * attributes. Apart from RemoveHtmlTag, which strips every tag, the public Remove methods each
 * pass one fixed name to RemoveTag, which drops start and end tags but keeps the text, to
 * RemoveElement, which also drops what lies between, or to RemoveAttribute. FormatXHTML,
 * FormatAllPicUrl and FormatImg share Unquote to strip the quotes their value patterns capture.
 * Nothing is kept between calls.
 */
namespace rallarix.fun
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    public class XhtmlSet
    {
        // One attribute: name, optionally = and a quoted or bare value.
        const string Attr = @"([\w:-]+)(?:\s*=\s*(""[^""]*""|'[^']*'|[^\s""'>]+))?";
        // Elements that never have an end tag.
        const string Empty = "|br|hr|img|input|meta|link|area|base|col|param|";

        public static string ReplaceEnter(string s)
        {
            // Line breaks are dropped, so markers and fetched pages compare alike.
            return ReplaceEnter(s, "");
        }

        public static string ReplaceEnter(string s, string token)
        {
            // \r\n, \n and \r each become one token.
            if (string.IsNullOrEmpty(s))
            {
                return "";
            }
            // \r\n is folded first so it becomes one token: "a\r\nb" with "<br>" gives "a<br>b",
            // not two tokens.
            return s.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", token);
        }

        /// <summary>
        /// Group 3 skips &gt; inside quoted values, so &lt;a title="1&gt;2"&gt; is read as one tag.
        /// </summary>
        public static string FormatXHTML(string html, string title)
        {
            // Lower-case tags and attributes, quoted values, closed empty elements, img alt.
            return Regex.Replace(html, @"<(/?)([a-zA-Z][a-zA-Z0-9]*)((?:[^>""']|""[^""]*""|'[^']*')*)>", delegate(Match m)
            {
                string name = m.Groups[2].Value.ToLower();
                if (m.Groups[1].Value == "/")
                {
                    // Anything after an end tag's name is dropped: "</P >" gives "</p>".
                    return "</" + name + ">";
                }
                StringBuilder sb = new StringBuilder("<" + name);
                bool hasAlt = false;
                // Text that Attr does not match is dropped: <INPUT TYPE=text disabled/> gives
                // <input type="text" disabled="disabled" />.
                foreach (Match a in Regex.Matches(m.Groups[3].Value, Attr))
                {
                    string an = a.Groups[1].Value.ToLower();
                    // A bare attribute such as checked becomes checked="checked".
                    string v = a.Groups[2].Success ? Unquote(a.Groups[2].Value) : an;
                    // Every value is rewritten in double quotes, so inner double quotes become
                    // &quot;.
                    sb.Append(" " + an + "=\"" + v.Replace("\"", "&quot;") + "\"");
                    hasAlt = hasAlt || (an == "alt");
                }
                if ((name == "img") && !hasAlt)
                {
                    sb.Append(" alt=\"" + HttpUtility.HtmlAttributeEncode(title) + "\"");
                }
                // The pipes stop partial names: colgroup does not match col.
                bool empty = Empty.Contains("|" + name + "|");
                // A written trailing slash also closes other elements: <div/> gives <div />.
                sb.Append((empty || m.Groups[3].Value.TrimEnd().EndsWith("/")) ? " />" : ">");
                return sb.ToString();
            });
        }

        public static string FormatAllPicUrl(string html, string pageUrl)
        {
            // Every <img src> made absolute against the page it came from.
            Uri b = new Uri(pageUrl);
            return Regex.Replace(html, @"<img\b[^>]*>", delegate(Match m)
            {
                // The leading whitespace keeps attributes such as data-src from matching.
                return Regex.Replace(m.Value, @"(\ssrc\s*=\s*)(""[^""]*""|'[^']*'|[^\s""'>]+)", delegate(Match s)
                {
                    Uri u;
                    string src = HttpUtility.HtmlDecode(Unquote(s.Groups[2].Value).Trim());
                    if (!Uri.TryCreate(b, src, out u))
                    {
                        // A value that cannot be resolved is left as written.
                        return s.Value;
                    }
                    // The rebuilt value is double-quoted, with any quote escaped as %22.
                    return s.Groups[1].Value + "\"" + u.ToString().Replace("\"", "%22") + "\"";
                }, RegexOptions.IgnoreCase);
            }, RegexOptions.IgnoreCase);
        }

        public static string FormatImg(string html, string title)
        {
            // Each <img> rebuilt with only its src and an alt, dropping size and style.
            return Regex.Replace(html, @"<img\b[^>]*>", delegate(Match m)
            {
                Match s = Regex.Match(m.Value, @"\ssrc\s*=\s*(""[^""]*""|'[^']*'|[^\s""'>]+)", RegexOptions.IgnoreCase);
                if (!s.Success)
                {
                    return m.Value;
                }
                // Only the first src survives: <IMG width=10 SRC='a.gif'> with title T gives <img
                // src="a.gif" alt="T" />.
                return "<img src=\"" + Unquote(s.Groups[1].Value) + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(title) + "\" />";
            }, RegexOptions.IgnoreCase);
        }

        public static string RemoveHtmlTag(string html)
        {
            return Regex.Replace(html, "<[^>]*>", "");
        }

        public static string RemoveIframeTag(string html)
        {
            return RemoveElement(html, "iframe");
        }

        public static string RemoveObjectTag(string html)
        {
            return RemoveElement(html, "object");
        }

        public static string RemoveScriptTag(string html)
        {
            return RemoveElement(html, "script");
        }

        public static string RemoveAppletTag(string html)
        {
            return RemoveElement(html, "applet");
        }

        public static string RemoveDivTag(string html)
        {
            return RemoveTag(html, "div");
        }

        public static string RemoveSpanTag(string html)
        {
            return RemoveTag(html, "span");
        }

        public static string RemoveTableTag(string html)
        {
            return RemoveTag(html, "table");
        }

        public static string RemoveTrTag(string html)
        {
            return RemoveTag(html, "tr");
        }

        public static string RemoveTdTag(string html)
        {
            return RemoveTag(html, "td");
        }

        public static string RemoveImgTag(string html)
        {
            return RemoveTag(html, "img");
        }

        public static string RemoveFontTag(string html)
        {
            return RemoveTag(html, "font");
        }

        public static string RemoveATag(string html)
        {
            return RemoveTag(html, "a");
        }

        public static string RemoveClassTag(string html)
        {
            return RemoveAttribute(html, "class");
        }

        public static string RemoveStyleTag(string html)
        {
            return RemoveAttribute(html, "style");
        }

        /// <summary>
        /// The \b after the name keeps "a" from matching &lt;abbr&gt;.
        /// </summary>
        static string RemoveTag(string html, string tag)
        {
            // Start and end tags go, the text between them stays.
            return Regex.Replace(html, "</?" + tag + @"\b[^>]*>", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The leading \s is removed with the attribute and keeps data-class from matching; a bare
        /// class without = stays.
        /// </summary>
        static string RemoveAttribute(string html, string name)
        {
            // Removes name="..." attributes, leaving the tags.
            return Regex.Replace(html, @"\s" + name + @"\s*=\s*(""[^""]*""|'[^']*'|[^\s""'>]+)", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The lazy match ends at the first end tag, so nesting leaves a stray one:
        /// &lt;object&gt;&lt;object&gt;x&lt;/object&gt;y&lt;/object&gt; gives y&lt;/object&gt;,
        /// which RemoveTag turns into y.
        /// </summary>
        static string RemoveElement(string html, string tag)
        {
            // The whole element with its content goes, then any unpaired tag left over.
            html = Regex.Replace(html, "<" + tag + @"\b[\s\S]*?</" + tag + @"\s*>", "", RegexOptions.IgnoreCase);
            return RemoveTag(html, tag);
        }

        static string Unquote(string v)
        {
            // The value patterns capture either a quoted value with both its quotes or a bare
            // value, so the first character alone decides; "" gives an empty string.
            if ((v.Length >= 2) && ((v[0] == '"') || (v[0] == '\'')))
            {
                return v.Substring(1, v.Length - 2);
            }
            return v;
        }
    }
}
