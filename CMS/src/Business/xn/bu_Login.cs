/*
 * Builds the admin login page title and checks a login attempt. The check code held in session is
 * verified and then consumed, the user is looked up by name, and the MD5 of the password is
 * compared with the stored value. On success, the last login IP, time and count are saved through
 * op_xn_User.Update. The user ID is then written to both session and cookie, which is the pair
 * UserID.GetUserID requires to agree.
 */
using System;
using System.Collections.Generic;
using CMS.Config;
using CMS.Database.Operating;
using CMS.Database.Structure;
using rallarix.fun;

namespace CMS.Business.xn
{
    public class bu_Login
    {
        public bu_Login()
        { }

        /// <summary>
        /// 获得页面的抬头标题。
        /// </summary>
        public string GetTitle()
        {
            return Web.GetWebName() + "管理登陆";
        }

        /// <summary>
        /// Returns "0" on success, otherwise a message for display. An unknown name and a wrong
        /// password give the same message.
        /// </summary>
        public string CheckUserLogin(string UserName, string Password, string CheckCode)
        {
            string result = "0";

            if (System.Web.HttpContext.Current.Session[Img.CheckCodeSessionKey] == null)
            {
                result = "验证码失效！";
                return result;
            }
            if (System.Web.HttpContext.Current.Session[Img.CheckCodeSessionKey].ToString() != CheckCode)
            {
                result = "验证码不正确！";
                return result;
            }
            // The code is removed only after it has matched, so a wrong guess leaves it usable
            // while a successful one can't be replayed.
            System.Web.HttpContext.Current.Session.Remove(Img.CheckCodeSessionKey);

            string UserID = op_xn_User.GetIDByUserName(UserName);
            if (UserID == "0")
            {
                result = "用户名或密码不正确！";
                return result;
            }
            st_xn_User user = op_xn_User.GetData(UserID);
            if (MD5.GetMD5(Password) != user.Password)
            {
                result = "用户名或密码不正确！";
                return result;
            }

            user.LastLoginIP = Remote.GetClientIP();
            user.LastLoginTime = System.DateTime.Now.ToString();
            // A non-integer or empty count restarts at 1; for example, "4" becomes "5".
            if (TextSet.IsInteger(user.LoginTimes))
            {
                user.LoginTimes = (System.Convert.ToInt32(user.LoginTimes) + 1).ToString();
            }
            else
            {
                user.LoginTimes = "1";
            }
            op_xn_User.Update(user);
            // Both stores must receive the same ID, because GetUserID returns "0" unless they
            // agree.
            System.Web.HttpContext.Current.Session[Web.GetUserIDSessionKey()] = UserID;
            CookiesSet.SetByKey(Web.GetUserIDSessionKey(), UserID);
            return result;
        }
    }
}
