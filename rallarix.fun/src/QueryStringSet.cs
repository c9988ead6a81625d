namespace rallarix.fun
{
    using System.Web;

    public class QueryStringSet
    {
        public static string GetInt(string key)
        {
            // The query value when it is an integer, otherwise "0".
            string s = HttpContext.Current.Request.QueryString[key];
            return TextSet.IsInteger(s) ? s : "0";
        }

        public static string GetString(string key)
        {
            // The raw query value, "" when absent.
            return HttpContext.Current.Request.QueryString[key] ?? "";
        }
    }
}
