/*
 * Holds one user record as plain string properties, each backed by a private field that starts as
 * null. It has no logic of its own, so times, counts and IP values are kept as text, and any
 * conversion or checking is left to the code that fills or reads the object.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CMS.Database.Structure
{
    /// <summary>
    /// st_xn_User 的摘要说明
    /// </summary>
    public class st_xn_User
    {
        #region (字段 _*)
        private string _ID;
        private string _UserName;
        private string _Password;
        private string _AddTime;
        private string _AddIP;
        private string _UpdateTime;
        private string _LastLoginTime;
        private string _LastLoginIP;
        private string _LoginTimes;
        private string _Power;
        #endregion

        #region (构造函数 New)
        /// <summary>
        /// Each field is set to null explicitly, the same value a string field has by default, so
        /// every property reads null until it is assigned.
        /// </summary>
        public st_xn_User()
        {
            _ID = null;
            _UserName = null;
            _Password = null;
            _AddTime = null;
            _AddIP = null;
            _UpdateTime = null;
            _LastLoginTime = null;
            _LastLoginIP = null;
            _LoginTimes = null;
            _Power = null;
        }

        #endregion

        #region 有get与set的属性 ID UserName Password AddTime AddIP UpdateTime LastLoginTime LastLoginIP LoginTimes Power
        /// <summary>
        /// Each property reads and writes its field directly with no checks, so null, empty or any
        /// text is accepted and returned as stored.
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        public string AddTime
        {
            get { return _AddTime; }
            set { _AddTime = value; }
        }
        public string AddIP
        {
            get { return _AddIP; }
            set { _AddIP = value; }
        }
        public string UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }
        public string LastLoginTime
        {
            get { return _LastLoginTime; }
            set { _LastLoginTime = value; }
        }
        public string LastLoginIP
        {
            get { return _LastLoginIP; }
            set { _LastLoginIP = value; }
        }
        public string LoginTimes
        {
            get { return _LoginTimes; }
            set { _LoginTimes = value; }
        }
        public string Power
        {
            get { return _Power; }
            set { _Power = value; }
        }

        #endregion
    }
}
