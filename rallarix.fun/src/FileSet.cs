namespace rallarix.fun
{
    using System;
    using System.IO;
    using System.Text;

    public class FileSet
    {
        public static string GetMapPath(string s)
        {
            // Null or empty input maps to an empty path, which callers treat as failure.
            if ((s != null) && (s != ""))
            {
                try
                {
                    // "~/...", "/..." and page-relative names are mapped by the current request;
                    // with no request (or a bad path) the catch gives "".
                    s = System.Web.HttpContext.Current.Server.MapPath(s);
                }
                catch (Exception)
                {
                    s = "";
                }
                return s;
            }
            else
            {
               return "";
            }        

        }
        public static bool WriteTextFile(string path, string HtmlCode)
        {
            return WriteTextFile(path, HtmlCode, "gb2312");
        }

        public static bool WriteTextFile(string path, string HtmlCode, string charset)
        {
            path = GetMapPath(path);
            // An empty mapped path skips writing yet still returns true; only an exception returns
            // false.
            if (path != "")
            {
                try
                {
                    // false overwrites any existing file instead of appending.
                    StreamWriter writer = new StreamWriter(path, false, Encoding.GetEncoding(charset));
                    writer.Write(HtmlCode);
                    writer.Flush();
                    writer.Close();
                    writer.Dispose();
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        public static string GetTextFile(string path)
        {
            return GetTextFile(path, "gb2312");
        }

        public static string GetTextFile(string path, string charset)
        {
            // A missing file, bad charset or empty path all end in the catch and return an empty
            // string.
            path = GetMapPath(path);
            string str = "";
            try
            {
                StreamReader reader = new StreamReader(path, Encoding.GetEncoding(charset));
                // Leading and trailing whitespace is removed from the file contents.
                str = reader.ReadToEnd().Trim();
                reader.Close();
                reader.Dispose();
            }
            catch
            {
                str = "";
            }
            return str;
        }

        public static void CreateDirectory(string path)
        {
            // Creates the mapped folder with its parents; an existing folder is left alone.
            path = GetMapPath(path);
            if ((path != "") && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public static void DeleteFile(string path)
        {
            // A missing file or an unmappable path is not an error.
            path = GetMapPath(path);
            if ((path != "") && File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static string GetFileExt(string s)
        {
            // Extension of the last path part without the dot; "" when it has none.
            string name = (s == null) ? "" : s.Substring(s.LastIndexOf('/') + 1);
            int i = name.LastIndexOf('.');
            return (i < 0) ? "" : name.Substring(i + 1);
        }

        public static string GetFileName(string s)
        {
            // Last path part without its extension.
            string name = (s == null) ? "" : s.Substring(s.LastIndexOf('/') + 1);
            int i = name.LastIndexOf('.');
            return (i < 0) ? name : name.Substring(0, i);
        }

        public static string GetFilePath(string s)
        {
            // Everything before the last slash: "~/x.html" gives "~", "/x.html" and "x.html" give "".
            if (s == null)
            {
                return "";
            }
            int i = s.LastIndexOf('/');
            return (i < 0) ? "" : s.Substring(0, i);
        }
    }
}
