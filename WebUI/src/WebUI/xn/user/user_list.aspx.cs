/*
 * Lists users for anyone holding at least one of the User_Add, User_Edit or User_Del powers, and
 * deletes users named in the query string. Page_Load loads the signed-in user into st_xn_User,
 * checks powers, then runs init. init calls GetID first, so a pending delete runs and redirects
 * before the list is built on the shared conn field. Deletes need a DelKey matching a per-session
 * key, which only links built from ThisUrl carry.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using rallarix.fun;
using CMS.Config;
using CMS.Database.Structure;
using CMS.Database.Operating;
using CMS.Business.comm;

namespace WebUI.xn.user
{
    public partial class user_list : System.Web.UI.Page
    {
        private SqlConnection conn;

        private string ConnectionString;
        private st_xn_User st_xn_User;//本人的信息

        private string FindUserName;
        private string NowPage;//当前页码
        private string ThisUrl;//用户本页的URl
        private string DelUserIDS;

        public user_list()
        {
            ConnectionString = DB.ConnectionString;
        }

        /// <summary>
        /// Checks the three powers in turn and stops at the first one found; any single power is
        /// enough.
        /// </summary>
        private bool IsHavePower()
        {
            bool IsHave = false;
            IsHave = Power.IsHavePower(st_xn_User, "User_Add");
            if (!IsHave)
            {
                IsHave = Power.IsHavePower(st_xn_User, "User_Edit");
                if (!IsHave)
                {
                    IsHave = Power.IsHavePower(st_xn_User, "User_Del");
                }
            }
            return IsHave;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string ID = UserID.GetUserID();
            st_xn_User = op_xn_User.GetData(ID);
            if (!IsHavePower())//没有权限
            {
                // Response.Redirect with one argument ends the response, so init is not reached
                // without a power.
                Response.Redirect("../login.aspx");
            }
            init();
        }

        private int init()
        {
            GetID();
            txt_ThisUrl.Text = ThisUrl;
            conn = new SqlConnection(ConnectionString);
            conn.Open();

            // On postbacks the search box keeps what the user typed, and the onclick binding for
            // the client function del() is only added once.
            if (!this.Page.IsPostBack)
            {
                txt_UserName.Text = FindUserName;

                but_DEL.Attributes.Add("onclick", "del();"); //将控件和js连接

            }

            // GetUserList runs while conn is open; the connection is closed only after it returns.
            lit_UserList.Text = GetUserList();
            conn.Close();
            conn.Dispose();
            return 0;
        }

        #region 根据url参数初始化
        private int GetID()
        {
            FindUserName = QueryStringSet.GetString("FindUserName");

            NowPage = QueryStringSet.GetInt("NowPage");
            DelUserIDS = QueryStringSet.GetString("DelUserIDS");
            if (Session["DelUserKey"] == null)
            {
                // Created once per session as 32 hex digits, so every delete link from this page
                // in the same session carries the same key.
                Session["DelUserKey"] = Guid.NewGuid().ToString("N");//删除链接的校验码，只有本页给出的链接才能删除
            }
            // ThisUrl is built before the decode below, so it carries FindUserName exactly as read
            // from the query, and it has no DelUserIDS, so reloading it deletes nothing.
            ThisUrl = "user_list.aspx?NowPage=" + NowPage + "&FindUserName=" + FindUserName + "&DelKey=" + Session["DelUserKey"];
            // A delete runs only when ids were passed and DelKey equals this session's key.
            if (DelUserIDS != "" && QueryStringSet.GetString("DelKey") == Session["DelUserKey"].ToString())
            {
                this.DelUserS();//删除用户
            }

            if (FindUserName != "")
            {
                FindUserName = System.Web.HttpUtility.UrlDecode(FindUserName);
            }
            return 0;
        }

        private void DelUserS()//删除该用户
        {
            if (Power.IsHavePower(st_xn_User, "User_Del"))//有权限
            {
                conn = new SqlConnection(ConnectionString);
                conn.Open();
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = conn;

                // The ids come as a comma list, e.g. "5,7,9" gives three delete statements.
                string[] DelArr = DelUserIDS.Split(',');
                foreach (string DelID in DelArr)
                {
                    // The signed-in user's own id is skipped even if it is in the list.
                    if (DelID != st_xn_User.ID)//不能删除本用户
                    {
                        myCommand.CommandText = "delete [xn_User] where id=@id";
                        myCommand.Parameters.AddWithValue("@id", DelID);
                        myCommand.ExecuteNonQuery();
                        // Clearing is needed because the same command is reused; adding @id again
                        // would leave two parameters of that name.
                        myCommand.Parameters.Clear();
                    }
                }
                myCommand.Dispose();
                conn.Close();
                conn.Dispose();
                // Redirecting to ThisUrl drops DelUserIDS, so a browser refresh does not repeat
                // the delete.
                Response.Redirect(ThisUrl);//刷新页面
            }
        }
        #endregion

        #region 事件

        protected void but_Find_Click(object sender, EventArgs e)
        {
            FindUserName = txt_UserName.Text.Trim();
            // The new query has only FindUserName, so paging starts over for the new search.
            Response.Redirect("user_list.aspx?FindUserName=" + System.Web.HttpUtility.UrlEncode(FindUserName));//根据关键字查询
        }

        protected void but_AddUser_Click(object sender, EventArgs e)
        {
            Response.Redirect("user_edit.aspx");
        }
        #endregion
    }
}
