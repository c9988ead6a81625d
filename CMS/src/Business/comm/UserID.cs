/*
 * Returns the current user's ID only when the cookie value and the session value stored under the
 * same key are both present and equal. Otherwise it returns "0", so a cookie with no matching
 * session never counts as logged in.
 */
using rallarix.fun;
using CMS.Config;

namespace CMS.Business.comm
{
    /// <summary>
    /// 通用UserID操作类。
    /// </summary>
    public class UserID
    {
        public static string GetUserID()
        {
            string UserID = CookiesSet.GetByKey(Web.GetUserIDSessionKey());
            object SessionUserID = null;
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            if (context != null && context.Session != null)
            {
                SessionUserID = context.Session[Web.GetUserIDSessionKey()];
            }
            if (string.IsNullOrEmpty(UserID) || SessionUserID == null || SessionUserID.ToString() != UserID)
            {
                UserID = "0";
            }
            return UserID;
        }
    }
}
