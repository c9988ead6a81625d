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
            string ID = UserID.GetUserID();
            st_xn_User = op_xn_User.GetData(ID);
        }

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
            if (!IsHavePower())//没有权限
            {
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

            if (!this.Page.IsPostBack)
            {
                txt_UserName.Text = FindUserName;

                but_DEL.Attributes.Add("onclick", "del();"); //将控件和js连接

            }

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
            ThisUrl = "user_list.aspx?NowPage=" + NowPage + "&FindUserName=" + FindUserName;
            if (DelUserIDS != "")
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

                string[] Array = DelUserIDS.Split(',');
                foreach (string l in Array)
                {
                    if (l != st_xn_User.ID)//不能删除本用户
                    {
                        myCommand.CommandText = "delete [xn_User] where id=@id";
                        myCommand.Parameters.AddWithValue("@id", l);
                        myCommand.ExecuteNonQuery();
                        myCommand.Parameters.Clear();
                    }
                }
                myCommand.Dispose();
                conn.Close();
                conn.Dispose();
                Response.Redirect(ThisUrl);//刷新页面
            }
        }
        #endregion

        //获取数据列表
        private string GetUserList()
        {
            st_xn_User Temp_Data = new st_xn_User();
            int iOtherPageCount, Count = 0, ii;
            bool IsGray = true;
            StringBuilder MyStrBui = new StringBuilder();

            string Where = "";
            string sql = "select count(*) as UserCount from [xn_User]";
            SqlCommand myCommand = new SqlCommand();
            if (FindUserName != "")
            {
                Where = "xn_User.UserName like @FindUserName";
                sql += " where " + Where;
                myCommand.Parameters.AddWithValue("@FindUserName", "%" + FindUserName + "%");
            }

            myCommand.Connection = conn;
            myCommand.CommandText = sql;
            SqlDataReader rd = myCommand.ExecuteReader();
            if (rd.Read())
            {
                Count = Convert.ToInt32(rd["UserCount"]);
            }
            rd.Close();
            if (Count % 20 == 0)
            {
                Count /= 20;
            }
            else
            {
                Count = (Count / 20 + 1);
            }
            if (Count == 0)
            {
                Count = 1;
            }
            iOtherPageCount = int.Parse(NowPage);
            if (iOtherPageCount < 1)
            {
                NowPage = "1";
            }
            if (iOtherPageCount > Count)
            {
                NowPage = Count.ToString();
            }
            //获取数据         
            rd = PageSet.GetPageDataReader(20, Convert.ToInt32(NowPage), "xn_User.ID, xn_User.AddTime, xn_User.LastLoginIP, xn_User.LastLoginTime, xn_User.LoginTimes, xn_User.UserName  ", "[xn_User]", "xn_User.ID", false, Where, ref myCommand);
            for (ii = 0; ii < 20; ii++)
            {
                if (!rd.Read())
                {
                    break;
                }
                Temp_Data.ID = rd["ID"].ToString();
                Temp_Data.AddTime = rd["AddTime"].ToString();
                Temp_Data.LastLoginIP = rd["LastLoginIP"].ToString();
                Temp_Data.LastLoginTime = rd["LastLoginTime"].ToString();
                Temp_Data.LoginTimes = rd["LoginTimes"].ToString();
                Temp_Data.UserName = rd["UserName"].ToString();
                if (IsGray)
                {
                    MyStrBui.Append("<tr class=\"odd\">");
                }
                else
                {
                    MyStrBui.Append("<tr>");
                }
                IsGray = !IsGray;
                MyStrBui.Append("<td><input name=\"chk_ID\" type=\"checkbox\" id=\"chk_ID" + Temp_Data.ID + "\" value=\"" + Temp_Data.ID + "\" /></td>");
                MyStrBui.Append("<td>" + Temp_Data.ID + "</td>");
                MyStrBui.Append("<td>" + Temp_Data.UserName + "</td>");
                MyStrBui.Append("<td><a href=\"user_edit.aspx?ID=" + Temp_Data.ID + "\" class=\"an\">修改</a><a onclick=\"if(window.confirm('确定要删除用户[" + Temp_Data.UserName + "]么？')){window.location.href='" + ThisUrl + "&DelUserIDS=" + Temp_Data.ID + "'};\" class=\"an\">删除</a></td>");
                MyStrBui.Append("<td>" + Temp_Data.LastLoginTime + "</td>");
                MyStrBui.Append("<td>" + Temp_Data.LastLoginIP + "</td>");
                MyStrBui.Append("<td>" + Temp_Data.LoginTimes + "</td>");
                MyStrBui.Append("<td>" + Temp_Data.AddTime + "</td>");
                MyStrBui.Append("</tr>");
            }
            rd.Close();
            rd.Dispose();
            myCommand.Dispose();

            MyStrBui.Append("<tr><td colspan=\"8\" class=\"pagination\">");
            PageSet PageSets = new PageSet();
            MyStrBui.Append(PageSets.GetPagination(20, Count, Convert.ToInt32(NowPage), "个", "user_list.aspx?FindUserName=" + System.Web.HttpUtility.UrlEncode(System.Web.HttpUtility.HtmlEncode(FindUserName)) + "&amp;NowPage="));
            MyStrBui.Append("</td></tr>");
            return MyStrBui.ToString();
        }

        #region 事件

        protected void but_Find_Click(object sender, EventArgs e)
        {
            FindUserName = txt_UserName.Text.Trim();
            Response.Redirect("user_list.aspx?FindUserName=" + System.Web.HttpUtility.UrlEncode(FindUserName));//根据关键字查询
        }

        protected void but_AddUser_Click(object sender, EventArgs e)
        {
            Response.Redirect("user_edit.aspx");
        }
        #endregion
    }
}
