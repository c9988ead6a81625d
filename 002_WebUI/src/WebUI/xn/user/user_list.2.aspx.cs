using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using CMS.Business.comm;

namespace WebUI.xn.user
{
    public class user_list : System.Web.UI.Page
    {
        private SqlConnection conn;
        private string ConnectionString;
        private CMS.Database.Structure.st_xn_User st_xn_User;
        private string FindUserName, NowPage;
        private string ThisUrl;//保存该页URL.被删除的时候返回到此链接
        private string DelUserIDS;//待删除的用户ID组 

        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected TextBox txt_UserName;
        protected Button but_Find;
        protected Button but_AddUser;
        protected Literal lit_UserList;
        protected TextBox txt_ThisUrl;
        protected Button but_DEL;

        public user_list()
        {
            ConnectionString = CMS.Config.DB.ConnectionString;
            string MyUserID = CMS.Business.comm.UserID.GetUserID();//登陆用户ID
            st_xn_User = CMS.Database.Operating.op_xn_User.GetData(MyUserID);//该用户数据
        }

        private bool IsHavePower()
        {
            bool bo = false;

            bo = CMS.Business.comm.Power.IsHavePower(st_xn_User, "User_Add");
            if (!bo)
            {
                bo = CMS.Business.comm.Power.IsHavePower(st_xn_User, "User_Edit");
                if (!bo)
                {
                    bo = CMS.Business.comm.Power.IsHavePower(st_xn_User, "User_Del");
                }
            }

            return bo;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsHavePower())//没有相关权限的情况
            {
                Response.Redirect("../login.aspx");
            }


            init();
        }
        int init()
        {
            GetID();

            txt_ThisUrl.Text = ThisUrl;

            conn = new SqlConnection(ConnectionString);
            conn.Open();


            if (!this.Page.IsPostBack)
            {
                txt_UserName.Text = FindUserName;
                but_DEL.Attributes.Add("onclick", "del();");
            }

            lit_UserList.Text = GetUserList();//显示用户列表


        conn.Close();
            conn.Dispose();



            return 0;
        }
        /// <summary>
        /// 读取ID号
        /// </summary>
        int GetID()
        {
            FindUserName = rallarix.fun.QueryStringSet.GetString("FindUserName");
            NowPage = rallarix.fun.QueryStringSet.GetInt("NowPage");
            DelUserIDS = rallarix.fun.QueryStringSet.GetString("DelUserIDS");
            ThisUrl = "user_list.aspx?NowPage=" + NowPage + "&FindUserName=" + FindUserName;


            //判断是否执行用户删除操作
            if (DelUserIDS != "")
            {
                DelUserS();
            }


            if (FindUserName != "")
            {
                FindUserName = Server.UrlDecode(FindUserName);
            }

            return 0;
        }
        /// <summary>
        /// 批量删除用户
        /// </summary>
        void DelUserS()
        {
            if (CMS.Business.comm.Power.IsHavePower(st_xn_User, "User_Del"))//有权限
            {
                conn = new SqlConnection(ConnectionString);
                conn.Open();

                SqlCommand comm = new SqlCommand();
                comm.Connection = conn;

                string[] DelArr = DelUserIDS.Split(',');//分离串,成数组
                foreach (string DelID in DelArr)
                {
                    if (DelID != st_xn_User.ID)//不能删除自己
                    {
                        comm.CommandText = "delete [xn_User] where id=@id";
                        comm.Parameters.AddWithValue("@id", DelID);
                        comm.ExecuteNonQuery();
                        comm.Parameters.Clear();
                    }

                }

                comm.Dispose();
                conn.Close();
                conn.Dispose();

                Response.Redirect(ThisUrl);//重新转向
            }
        }
        /// <summary>
        /// 加载用户列表
        /// </summary>
        /// <returns></returns>
        string GetUserList()
        {
            CMS.Database.Structure.st_xn_User st_xn_User = new CMS.Database.Structure.st_xn_User();//用户结构体
            int i;
            bool IsColor = true;

            int PageCount=0;//大的总页数
            StringBuilder sb = new StringBuilder();
            SqlDataReader dr;

            string sqlWhere = "";
            string sql = "select count(*) as UserCount from [xn_User]";//总数读取SQL
            SqlCommand Comm = new SqlCommand();


            if (FindUserName != "")//判断所查找用户名
            {
                sqlWhere = "xn_User.UserName like @FindUserName";
                sql = sql + " where " + sqlWhere;
                Comm.Parameters.AddWithValue("@FindUserName", '%' + FindUserName + '%');

            }

            //从总数里读取页数
            Comm.Connection = conn;
            Comm.CommandText = sql;
            dr = Comm.ExecuteReader();
            if (dr.Read())
            {
                PageCount = Convert.ToInt32(dr["UserCount"]);
            }
            dr.Close();
            if (PageCount % 20 == 0)
            {
                PageCount = PageCount / 20;
            }
            else
            {
                PageCount = PageCount / 20 + 1;
            }
            if (PageCount == 0)
            {
                PageCount = 1;
            }
            //判断页数范围
            int nowP = int.Parse(NowPage);
            if (nowP < 1)
            {
                NowPage = "1";
            }
            if (nowP > PageCount)
            {
                NowPage = PageCount.ToString();
            }
            //总数里读取页数完成

            dr = CMS.Business.comm.PageSet.GetPageDataReader(20, Convert.ToInt32(NowPage), "xn_User.ID, xn_User.AddTime, xn_User.LastLoginIP, xn_User.LastLoginTime, xn_User.LoginTimes, xn_User.UserName  ", "[xn_User]", "xn_User.ID", false, sqlWhere, ref Comm);

            //读取
            for (i = 0; i < 20; i++)//20条记录
            {
                if (dr.Read())
                {
                    st_xn_User.ID = dr["ID"].ToString();
                    st_xn_User.AddTime = dr["AddTime"].ToString();
                    st_xn_User.LastLoginIP = dr["LastLoginIP"].ToString();
                    st_xn_User.LastLoginTime = dr["LastLoginTime"].ToString();
                    st_xn_User.LoginTimes = dr["LoginTimes"].ToString();
                    st_xn_User.UserName = dr["UserName"].ToString();

                   
                    //显示
                    if (IsColor)
                    { sb.Append("<tr class=\"odd\">"); }
                    else
                    { sb.Append("<tr>"); }
                    IsColor = !IsColor;

                    sb.Append("<td><input name=\"chk_ID\" type=\"checkbox\" id=\"chk_ID" + st_xn_User.ID + "\" value=\"" + st_xn_User.ID + "\" /></td>");//ID
                    sb.Append("<td>" + st_xn_User.ID + "</td>");//ID
                    sb.Append("<td>" + HttpUtility.HtmlEncode(st_xn_User.UserName) + "</td>");//用户名


                    sb.Append("<td><a href=\"user_edit.aspx?ID=" + st_xn_User.ID + "\" class=\"an\">修改</a><a onclick=\"if(window.confirm('确定要删除用户[" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(st_xn_User.UserName)) + "]么？')){window.location.href='" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(ThisUrl + "&DelUserIDS=" + st_xn_User.ID)) + "'};\" class=\"an\">删除</a></td>");//操作

                    sb.Append("<td>" + HttpUtility.HtmlEncode(st_xn_User.LastLoginTime) + "</td>");
                    sb.Append("<td>" + HttpUtility.HtmlEncode(st_xn_User.LastLoginIP) + "</td>");
                    sb.Append("<td>" + st_xn_User.LoginTimes + "</td>");
                    sb.Append("<td>" + st_xn_User.AddTime + "</td>");

                    sb.Append("</tr>");
                }
                else
                {
                    break;
                }
            }
            dr.Close();
            dr.Dispose();

            Comm.Dispose();


            //加入翻页功能
            sb.Append("<tr><td colspan=\"8\" class=\"pagination\">");
            CMS.Business.comm.PageSet PageS = new CMS.Business.comm.PageSet();
            sb.Append(PageS.GetPagination(20, PageCount, Convert.ToInt32(NowPage), "个", "user_list.aspx?FindUserName=" + Server.UrlEncode(Server.HtmlEncode(FindUserName)) + "&amp;NowPage="));
            sb.Append("</td></tr>");
            //加入翻页功能 结束


            return sb.ToString();
        }
        protected void but_Find_Click(object sender, EventArgs e)//查找
        {
            FindUserName = txt_UserName.Text.Trim();
            Response.Redirect("user_list.aspx?FindUserName=" + Server.UrlEncode(FindUserName));
        }
        protected void but_AddUser_Click(object sender, EventArgs e)
        {
            Response.Redirect("user_edit.aspx");
        }
    }
}
