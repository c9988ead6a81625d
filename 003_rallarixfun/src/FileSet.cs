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
                    // Plain concatenation with no separator, so s must begin with a backslash to
                    // land inside the startup folder.
                    s = System.Windows.Forms.Application.StartupPath + s;	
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
    }
}
