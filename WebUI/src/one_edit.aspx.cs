/*
 * Provides an admin page that adds or edits one standalone page record in xn_One and then
 * regenerates its static HTML. Page_Load sends users who are not logged in to the login page, then
 * init reads id and edit from the query string. On first load it opens the shared connection,
 * fills the form from the database in edit mode, and fills the template list. On save, GetForm
 * validates the input and fills defaults, with SetHtmlUrl normalising the path and checking it is
 * unique on its own connection. The record is then inserted or updated, the old HTML file is
 * deleted when editing, and one.Do renders the page before redirecting to the list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using CMS.Config;
using CMS.Business.comm;
using rallarix.fun;
using CMS.Business.xn.create;

public class one_edit : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected Label Label2;
    protected TextBox txt_Caption;
    protected Label Label11;
    protected Label Label7;
    protected TextBox txt_Title;
    protected Label Label5;
    protected TextBox txt_HtmlUrl;
    protected Label Label9;
    protected TextBox txt_Keywords;
    protected Label Label1;
    protected Label Label10;
    protected TextBox txt_Description;
    protected Label Label12;
    protected Label Label8;
    protected ListBox lb_OneTemplet;
    protected Button but_Save;
    /// <summary>
    /// Opened by init on first load or by but_Save_Click, and used by GetOne, AddEdit, UpdateEdit
    /// and one.Do while it is open.
    /// </summary>
    private SqlConnection conn;
    private string ConnectionString;
    /// <summary>
    /// Set by GetID on each request; true unless the edit query value is "0".
    /// </summary>
    private bool IsEdit;
    /// <summary>
    /// Comes from the id query value, and is replaced by the new row's id after AddEdit so that
    /// one.Do renders the right record.
    /// </summary>
    private string OneID;
    private string Caption;
    private string HtmlUrl;
    private string Title;
    private string Keywords;
    private string Description;
    private string OneTemplet;
    private string info_Content;
    public one_edit()
    {
        ConnectionString = CMS.Config.DB.ConnectionString;
    }
    protected void Page_Load(object sender, EventArgs e)
    {


        if (UserID.GetUserID() == "0")
        {
            Response.Redirect("../login.aspx");
        }

        init();
    }
    private int init()
    {
        // GetID runs on postbacks too, because IsEdit and OneID are plain fields that the save
        // handler needs.
        GetID();
        if (this.Page.IsPostBack == false)
        {
            conn = new SqlConnection(ConnectionString);
            conn.Open();
            SetAddOrEdit();
            // This runs after SetAddOrEdit so that the OneTemplet loaded by GetOne can preselect
            // its entry; in add mode OneTemplet is still unset.
            SortSet.SetTempletList(ref lb_OneTemplet, OneTemplet, "one");
            conn.Close();
            conn.Dispose();
        }
        return 0;
    }
    /// <summary>
    /// 绑定数据到后台
    /// </summary>
    private int SetAddOrEdit()
    {
        if (IsEdit == true)
        {
            // GetOne's return code is not checked; when no row matches, Caption becomes "" and the
            // title shows empty brackets.
            GetOne();
            this.Page.Title = "[" + Caption + "]修改独立页面";
            //更新
            but_Save.Text = "保存修改";

            // GetForm stores these fields HTML-encoded, so they are decoded for display in the
            // text boxes.
            txt_Title.Text = HttpUtility.HtmlDecode(Title);
            txt_Caption.Text = HttpUtility.HtmlDecode(Caption);
            txt_HtmlUrl.Text = HttpUtility.HtmlDecode(HtmlUrl);
            txt_Keywords.Text = HttpUtility.HtmlDecode(Keywords);
            txt_Description.Text = HttpUtility.HtmlDecode(Description);
            //修改时候需要把原来没有修改的Html路径记录下来
            this.ViewState["HtmlUrl"] = HtmlUrl;
        }
        else
        {
            //添加
            this.Page.Title = "添加独立页面";
            but_Save.Text = "添加独立页面";
            txt_Caption.Text = "";

        }
        this.lab_PageTitle.Text = this.Page.Title;
        return 0;
    }
    private int GetOne()
    {
        // The record is read through the shared conn, which init must have opened.
        String SQL = "select Caption, HtmlUrl, Title, Keywords, Description, OneTemplet from [xn_One] where id=@OneID";
        bool IsRead;
        SqlCommand cmd = new SqlCommand(SQL, conn);
        cmd.Parameters.AddWithValue("@OneID", OneID);
        SqlDataReader dr = cmd.ExecuteReader();
        // Returns 0 when the row is found and 1 otherwise.
        if (dr.Read())
        {
            Caption = dr["Caption"].ToString();
            HtmlUrl = dr["HtmlUrl"].ToString();
            Title = dr["Title"].ToString();
            Keywords = dr["Keywords"].ToString();
            Description = dr["Description"].ToString();
            OneTemplet = dr["OneTemplet"].ToString();
            IsRead = true;
        }
        else
        {
            Caption = "";
            IsRead = false;
        }
        dr.Close(); dr.Dispose(); cmd.Dispose();
        if (IsRead == true)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }
    private int GetID()
    {
        OneID = QueryStringSet.GetInt("id");
        // Only "0" selects add mode; any other value selects edit mode.
        if (QueryStringSet.GetInt("edit") == "0")
        {
            IsEdit = false;
        }
        else
        {
            IsEdit = true;
        }
        return 0;
    }
    /// <summary>
    /// 从表单获得数据
    /// </summary>
    /// <returns>0成功1表单错误2数据库错误</returns>
    private int GetForm()
    {
        // Text fields are HTML-encoded before being stored; HtmlUrl is kept raw because SetHtmlUrl
        // normalises it.
        Title = HttpUtility.HtmlEncode(txt_Title.Text.Trim());
        Caption = HttpUtility.HtmlEncode(txt_Caption.Text.Trim());
        HtmlUrl = txt_HtmlUrl.Text.Trim();
        Keywords = HttpUtility.HtmlEncode(txt_Keywords.Text.Trim());
        Description = HttpUtility.HtmlEncode(txt_Description.Text.Trim());
        OneTemplet = lb_OneTemplet.SelectedValue;
        //检测
        if (Caption == "")
        {
            info_Content = "独立页面名称不可为空！";
            return 1;
        }
        if (OneTemplet == "")
        {
            info_Content = "必须要指定独立页面模板！";
            return 1;
        }
        // SetHtmlUrl returns 1 for a duplicate or 2 for a bad path; both become 2 here, and
        // info_Content already holds its message.
        if (SetHtmlUrl() != 0)//设置Urlx
        {
            return 2;
        }
        // Empty keywords default to the caption with full-width commas turned into ASCII commas,
        // so "新闻，动态" becomes "新闻,动态". Leading and trailing commas are trimmed in either case.
        if (Keywords == "")
        {
            Keywords = this.Caption;
            Keywords = Keywords.Replace('，', ',');
        }
        Keywords = Keywords.Trim(',');
        // With caption "About" and site name "Site", Title becomes "About-Site" and Description
        // becomes "About,Site".
        if (Title == "")//Title是适合SEO的
        {
            Title = this.Caption + "-" + Web.GetWebName();
        }
        if (Description == "")//Description是适合SEO的
        {
            Description = this.Caption + "," + Web.GetWebName();
        }
        return 0;
    }
    /// <summary>
    /// 设置HtmlUrl并检测这个URL是否正确
    /// </summary>
    /// <returns>0正确1有同名2HtmlUrl不对</returns>
    private int SetHtmlUrl()
    {
        int ReturnInt = 0;
        SqlConnection connURL = new SqlConnection(ConnectionString);
        connURL.Open();
        SqlCommand cmdURL = new SqlCommand();
        cmdURL.Connection = connURL;
        SqlDataReader dr = null;
        //检查文件名是否合法（最多200字符）
        if (HtmlUrl != "")
        {
            // The path must end in an html extension, compared case-insensitively; an empty path
            // is also rejected with code 2.
            if (FileSet.GetFileExt(HtmlUrl).ToLower() != "html")
            {
                ReturnInt = 2;
                info_Content = "自定义文件路径必须为完整路径！如“~/beyond/chaoyue.html”";
            }
            else
            {
                // Full-width tilde and slash become ASCII characters, and backslashes become
                // slashes. Spaces, full-width spaces, quotes, commas, semicolons, asterisks, full
                // stops and full-width hyphens are removed, and each "//" is collapsed to "/" in
                // one pass.
                HtmlUrl = HtmlUrl.Replace("～", "~");
                HtmlUrl = HtmlUrl.Replace("\\", "/");
                HtmlUrl = HtmlUrl.Replace("／", "/");
                HtmlUrl = HtmlUrl.Replace("－", "");
                HtmlUrl = HtmlUrl.Replace(" ", "");
                HtmlUrl = HtmlUrl.Replace("　", "");
                HtmlUrl = HtmlUrl.Replace("//", "/");
                HtmlUrl = HtmlUrl.Replace("'", "");
                HtmlUrl = HtmlUrl.Replace("‘", "");
                HtmlUrl = HtmlUrl.Replace(",", "");
                HtmlUrl = HtmlUrl.Replace("，", "");
                HtmlUrl = HtmlUrl.Replace("*", "");
                HtmlUrl = HtmlUrl.Replace("。", "");
                HtmlUrl = HtmlUrl.Replace(";", "");
                HtmlUrl = HtmlUrl.Replace("；", "");
                // "~/" is prefixed unless the path starts with '/' or '~' or its second character
                // is '/'. For example, "beyond/a.html" becomes "~/beyond/a.html", while "a/b.html"
                // stays unchanged.
                if (HtmlUrl[0] != '/' && HtmlUrl[0] != '~' && HtmlUrl[1] != '/')
                {
                    HtmlUrl = "~/" + HtmlUrl;
                }
                // The uniqueness check excludes the current record by id, so an edit can keep its
                // own path.
                cmdURL.CommandText = "select top 1 id from [xn_One] where id<>@OneID and HtmlUrl=@HtmlUrl";
                cmdURL.Parameters.AddWithValue("@OneID", OneID);
                cmdURL.Parameters.AddWithValue("@HtmlUrl", HtmlUrl);
                dr = cmdURL.ExecuteReader();
                if (dr.Read())
                {
                    ReturnInt = 1;
                    info_Content = "此文件名已经存在,请修改文件名！";
                }
                dr.Close(); dr.Dispose();
            }
        }
        else
        {
            ReturnInt = 2;
            info_Content = "自定义文件路径必须为完整路径！如“~/beyond/chaoyue.html”";
        }
        cmdURL.Dispose();
        connURL.Close(); connURL.Dispose();
        return ReturnInt;
    }
    

    protected void but_Save_Click(object sender, EventArgs e)
    {
        // On a validation failure the message is shown and nothing is written.
        if (GetForm() != 0)
        {
            CMS.Business.comm.Info.Alert(info_Content, this.Page);
            return;
        }
        conn = new SqlConnection(ConnectionString);
        conn.Open();
        if (IsEdit == true)
        {
            UpdateEdit();
            //修改时候才删除文件
            FileSet.DeleteFile(this.ViewState["HtmlUrl"].ToString());
        }
        else
        {
            AddEdit();
        }
        // The chosen template is read in the site charset and rendered for OneID, which AddEdit
        // has set when adding.
        string TempletContent = FileSet.GetTextFile(OneTemplet, Web.GetCharset());
        one one = new one();
        one.Do(OneID, TempletContent, ref conn, this.Page);
        conn.Close();
        conn.Dispose();
        Response.Redirect("one_list.aspx");
    }
    /// <summary>
    /// 添加独立页面内容
    /// </summary>
    private void AddEdit()
    {
        String SQL;
        SQL = "insert into [xn_One] (Caption, HtmlUrl, Title, Keywords, Description, OneTemplet) values (@Caption, @HtmlUrl, @Title, @Keywords, @Description, @OneTemplet)";
        SqlCommand cmd = new SqlCommand(SQL, conn);
        cmd.Parameters.AddWithValue("@Caption", Caption);
        cmd.Parameters.AddWithValue("@HtmlUrl", HtmlUrl);
        cmd.Parameters.AddWithValue("@Title", Title);
        cmd.Parameters.AddWithValue("@Keywords", Keywords);
        cmd.Parameters.AddWithValue("@Description", Description);
        cmd.Parameters.AddWithValue("@OneTemplet", OneTemplet);
        cmd.ExecuteNonQuery();
        //获得ID为生成静态页面做准备
        SQL = "select top 1 id from [xn_One] order by id desc";
        cmd.CommandText = SQL;
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            OneID = dr["id"].ToString();
        }

        dr.Close(); dr.Dispose(); cmd.Dispose();
    }
    private int UpdateEdit()
    {
        String SQL;
        SQL = "update [xn_One] set Caption=@Caption, HtmlUrl=@HtmlUrl, Title=@Title, Keywords=@Keywords, Description=@Description, OneTemplet=@OneTemplet, UpdateTime=@UpdateTime where id=@OneID";
        SqlCommand cmd = new SqlCommand(SQL, conn);
        cmd.Parameters.AddWithValue("@Caption", Caption);
        cmd.Parameters.AddWithValue("@HtmlUrl", HtmlUrl);
        cmd.Parameters.AddWithValue("@Title", Title);
        cmd.Parameters.AddWithValue("@Keywords", Keywords);
        cmd.Parameters.AddWithValue("@Description", Description);
        cmd.Parameters.AddWithValue("@OneTemplet", OneTemplet);
        // UpdateTime is set to the server's current local time; the insert in AddEdit does not set
        // it.
        cmd.Parameters.AddWithValue("@UpdateTime", DateTime.Now);
        cmd.Parameters.AddWithValue("@OneID", OneID);
        cmd.ExecuteNonQuery();
        cmd.Dispose();
        return 0;
    }
}
