namespace WebUI.xn.admin
{
    using CMS.Business.comm;
    using CMS.Config;
    using rallarix.fun;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class del_Picutre_NoPic : Page
    {
        private string ConnectionString;
        private long BadPicSize;
        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected ListBox lb_SortID;
        protected CheckBox chk_WithSon;
        protected Label Label1;
        protected TextBox txt_DelBadSize;
        protected Label Label2;
        protected Button but_Begin;
        protected Label lab_OK;
        private string SortID = "0";

        protected void but_Begin_Click(object sender, EventArgs e)
        {
            string sql = this.GetSQL();
            if (sql == "")
            {
                Info.Alert("尚未选择栏目", this.Page);
            }
            else
            {
                int num = 0;
                List<string> list = new List<string>();
                List<string> list2 = new List<string>();
                List<string> list3 = new List<string>();
                SqlConnection connection = new SqlConnection(this.ConnectionString);
                connection.Open();
                SqlCommand command = new SqlCommand(sql, connection);
                SqlDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string str2 = reader["id"].ToString();
                    string item = reader["AllPicUrl"].ToString();
                    string str4 = reader["PicUrl"].ToString();
                    list.Add(item);
                    list2.Add(str4);
                    list3.Add(str2);
                }
                reader.Close();
                reader.Dispose();
                command.Dispose();
                connection.Close();
                connection.Dispose();
                for (int i = 0; i < list3.Count; i++)
                {
                    string str5 = list3[i];
                    string str6 = list[i];
                    string str7 = list2[i];
                    if (string.IsNullOrEmpty(str7))
                    {
                        this.DelNews(str5);
                        num++;
                    }
                    else if (string.IsNullOrEmpty(str6))
                    {
                        this.DelNews(str5);
                        num++;
                    }
                    else
                    {
                        string str8 = this.GetAllPicUrl(str6);
                        if (string.IsNullOrEmpty(str8))
                        {
                            this.DelNews(str5);
                            num++;
                        }
                        else if (str8 != ("," + str6))
                        {
                            this.UpdateNews(str5, str8);
                        }
                    }
                }
                this.lab_OK.Text = "成功删除" + num.ToString() + "条记录";
            }
        }

        private void DelNews(string ArticleID)
        {
            SqlConnection connection = new SqlConnection(this.ConnectionString);
            connection.Open();
            string cmdText = "delete [xn_Article] where id=" + ArticleID;
            SqlCommand command = new SqlCommand(cmdText, connection);
            command.ExecuteNonQuery();
            command.Dispose();
            connection.Close();
            connection.Dispose();
        }

        private string GetAllPicUrl(string AllPicUrl)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string str in AllPicUrl.Split(new char[] { ',' }))
            {
                if (str.IndexOf("http:", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    break;
                }
                try
                {
                    string path = FileSet.GetMapPath(str);
                    if (File.Exists(path))
                    {
                        FileInfo info = new FileInfo(path);
                        if ((info.Length != this.BadPicSize) && (info.Length > 0x1388L))
                        {
                            builder.Append(",");
                            builder.Append(str);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
            return builder.ToString();
        }

        private string GetSQL()
        {
            if (this.lb_SortID.SelectedIndex < 0)
            {
                return "";
            }
            bool withSon = this.chk_WithSon.Checked;
            List<string> list = new List<string>();
            for (int i = 0; i < this.lb_SortID.Items.Count; i++)
            {
                if (this.lb_SortID.Items[i].Selected && (list.IndexOf(this.lb_SortID.Items[i].Value) < 0))
                {
                    if (withSon)
                    {
                        SortSet.GetMeAndAllMySort(this.lb_SortID.Items[i].Value, ref list);
                    }
                    else
                    {
                        list.Add(this.lb_SortID.Items[i].Value);
                    }
                }
            }
            string str = "";
            if (list.Count == 1)
            {
                str = "SortID=" + list[0].ToString();
            }
            else
            {
                for (int j = 0; j < list.Count; j++)
                {
                    str = str + "," + list[j].ToString();
                }
                str = str.Substring(1);
                str = "SortID in(" + str + ")";
            }
            string str2 = "select id, PicUrl, AllPicUrl from [xn_Article] where " + str + " order by id DESC";
            string cmdText = "delete [xn_Article] where  " + str + " and ImgNews=0";
            SqlConnection connection = new SqlConnection(this.ConnectionString);
            connection.Open();
            SqlCommand command = new SqlCommand(cmdText, connection);
            command.ExecuteNonQuery();
            command.Dispose();
            connection.Close();
            connection.Dispose();
            return str2;
        }

        private int init()
        {
            this.ConnectionString = DB.ConnectionString;
            this.BadPicSize = Convert.ToInt64(this.txt_DelBadSize.Text.Trim());
            if (!this.Page.IsPostBack)
            {
                SqlConnection connection = new SqlConnection(this.ConnectionString);
                connection.Open();
                SortSet.SetSortSelect(ref this.lb_SortID, this.SortID, ref connection);
                connection.Close();
                connection.Dispose();
            }
            return 0;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.init();
        }

        private void UpdateNews(string ArticleID, string AllPicUrl)
        {
            SqlConnection connection = new SqlConnection(this.ConnectionString);
            connection.Open();
            string cmdText = "Update [xn_Article] Set AllPicUrl=@AllPicUrl where id=" + ArticleID;
            SqlCommand command = new SqlCommand(cmdText, connection);
            command.Parameters.AddWithValue("@AllPicUrl", AllPicUrl);
            command.ExecuteNonQuery();
            command.Dispose();
            connection.Close();
            connection.Dispose();
        }
    }
}
