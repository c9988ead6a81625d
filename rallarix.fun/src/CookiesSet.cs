namespace rallarix.fun
{
    using System;
    using System.Web;

    public class CookiesSet
    {
        public static string GetByKey(string key)
        {
            // "" when the browser sent no such cookie.
            HttpCookie c = HttpContext.Current.Request.Cookies[key];
            return (c == null) ? "" : c.Value;
        }

        public static void SetByKey(string key, string value)
        {
            // A session cookie for the whole site.
            HttpCookie c = new HttpCookie(key, value);
            c.HttpOnly = true;
            HttpContext.Current.Response.Cookies.Set(c);
        }

        public static void RemoveByKey(string key)
        {
            // An empty cookie dated in the past makes the browser drop it.
            HttpCookie c = new HttpCookie(key, "");
            c.Expires = DateTime.Now.AddDays(-1);
            HttpContext.Current.Response.Cookies.Set(c);
        }
    }
}
