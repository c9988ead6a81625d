/*
 * Adds a new category row to the xn_Sort table or edits an existing one, chosen by the id and edit
 * query values. On the first GET, init opens a connection, loads the row through GetSort and fills
 * the form, the parent list and the two template lists. On a postback only GetID runs, so the mode
 * and id are read from the query string again. Saving validates and normalizes the form in GetForm
 * and rejects a Folder already used by another row. It then inserts or updates, keeps the affected
 * parents' ChildCount in step, and renumbers Pew and Depth through the recursive SetPew.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
// 引入命名空间
using rallarix.fun;
using CMS.Config;
using CMS.Business.comm;

public class sort_edit : System.Web.UI.Page
{
    /// <summary>
    /// Shared by GetSort, IsHave, GetDepth, AddEdit and UpdateEdit, which never open it themselves;
    /// init and but_Save_Click each create, open and dispose it within one request, so those
    /// helpers may only run between the Open and Close there.
    /// </summary>
    private SqlConnection conn;

    // 获取数据连接字符串
    private string ConnectionString = DB.ConnectionString;
    // 新建/编辑
    private bool IsEdit;
    // 当前栏目名称
    private string Caption;
    // 当前栏目父栏目ID
    private string ParentID;
    // 当前栏目代码文件夹
    private string Folder;
    // 当前栏目标题
    private string Title;
    // 当前栏目关键词
    private string Keywords;
    // 当前栏目描述
    private string Description;
    // 当前栏目自定义排序
    private string Pew;
    // 当前栏目ID
    private string SortID;
    // 当前栏目列表模板文件
    private string SortTemplet;
    // 当前栏目内容页模板文件
    private string ReadTemplet;
    // 当前栏目数目（用于设置自定义排序）
    private int NowPew;
    // 当前栏目父栏目深度
    private int NowDepth;
    // 显示提示信息
    private string info_Content;

    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected Literal lit_Navigation;
    protected Label Label2;
    protected TextBox txt_Caption;
    protected Label Label11;
    protected Label Label4;
    protected DropDownList ddl_ParentID;
    protected Label Label7;
    protected TextBox txt_Title;
    protected Label Label5;
    protected TextBox txt_Folder;
    protected Label Label9;
    protected TextBox txt_Keywords;
    protected Label Label1;
    protected Label Label10;
    protected TextBox txt_Description;
    protected Label Label12;
    protected Label Label8;
    protected ListBox lb_SortTemplet;
    protected ListBox lb_ReadTemplet;
    protected Label Label3;
    protected TextBox txt_Pew;
    protected Label Label6;
    protected Button but_Save;

    /// <summary>
    /// Runs on every request, including the postback raised by but_Save, so the login check below
    /// also guards saving.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // 判断是否已经登录，如未登录，则跳转到登录页面
        if (UserID.GetUserID() == "0")
        {
            // Response.Redirect with a single argument ends the response, so an anonymous request
            // never reaches init or the click handler.
            Response.Redirect("../login.aspx");
        }
        // 重载栏目数据
        init();
    }

    /// <summary>
    /// 重载栏目数据
    /// </summary>
    /// <returns></returns>
    private int init()
    {
        // 获取ID
        GetID();
        // 数据连接
        if (!Page.IsPostBack)
        {
            // Only the first request loads data; on a postback the posted control values, not the
            // database row, are what GetForm later reads.
            conn = new SqlConnection(ConnectionString);
            conn.Open();
            // 设置操作类别
            SetAddOrEdit();
            // 显示栏目名称下拉列表
            SortSet.SetSortSelect(ref ddl_ParentID, ParentID, ref conn);
            // SortTemplet and ReadTemplet are filled by GetSort only in edit mode, so when adding
            // they reach these calls as null.
            SortSet.SetTempletList(ref lb_SortTemplet, SortTemplet, "sort");
            SortSet.SetTempletList(ref lb_ReadTemplet, ReadTemplet, "read");
            // 关闭数据连接
            conn.Close();
            conn.Dispose();
            
        }
        
        return 0;
    }

    /// <summary>
    /// 根据操作类别设置页面上的文字信息
    /// </summary>
    /// <returns></returns>
    private int SetAddOrEdit()
    {
        // 获取要编辑的栏目的信息
        GetSort();
        // GetForm stores Title, Caption, Keywords and Description HTML-encoded, so they are
        // decoded before going back into the text boxes; the parent list stays enabled here so an
        // edited category can be moved.
        if (IsEdit == true)
        {
            Page.Title = "[" + Caption + "]修改栏目";
            but_Save.Text = "保存修改";
            ddl_ParentID.Enabled = true;
            txt_Title.Text = HttpUtility.HtmlDecode(Title);
            txt_Caption.Text = HttpUtility.HtmlDecode(Caption);
            txt_Folder.Text = HttpUtility.HtmlDecode(Folder);
            txt_Pew.Text = HttpUtility.HtmlDecode(Pew);
            txt_Keywords.Text = HttpUtility.HtmlDecode(Keywords);
            txt_Description.Text = HttpUtility.HtmlDecode(Description);
        }
        else
        {
            // In add mode Caption holds the caption of the row named by id, which becomes the
            // parent; it is empty only when GetSort found no such row, and the title then names
            // the root.
            if (Caption == "")
            {
                Page.Title = "[根目录]添加下属栏目";
            }
            else
            {
                Page.Title = "[" + Caption + "]添加下属栏目";
            }
            but_Save.Text = "添加栏目";
            txt_Caption.Text = "";
            // The parent list is disabled when adding, so the new row goes under the id from the
            // query string.
            ddl_ParentID.Enabled = false;
        }
        // 显示页面名称和导航
        lab_PageTitle.Text = Page.Title;
        // GetNavigation reads ParentID, so it has to run after GetSort has set it.
        lit_Navigation.Text = GetNavigation();
        return 0;
    }

    /// <summary>
    /// 根据栏目ID获取栏目的相关信息
    /// </summary>
    /// <returns></returns>
    private int GetSort()
    {
        // SortID is the category being edited in edit mode but the intended parent in add mode, so
        // this one query serves both cases.
        string SqlStr = "select Caption, ParentID, Folder, Title, Keywords, Description, Pew, SortTemplet, ReadTemplet from [xn_Sort] where id=" + SortID;
        bool Have;
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            // 有这个ID
            Caption = dr["Caption"].ToString();
            // 是添加还是修改
            if (IsEdit == true)
            {
                ParentID = dr["ParentID"].ToString();
                Folder = dr["Folder"].ToString();
                Title = dr["Title"].ToString();
                Keywords = dr["Keywords"].ToString();
                Description = dr["Description"].ToString();
                Pew = dr["Pew"].ToString();
                SortTemplet = dr["SortTemplet"].ToString();
                ReadTemplet = dr["ReadTemplet"].ToString();
            }
            else
            {
                // When adding, the row just read is the future parent, so its id becomes ParentID
                // and the remaining fields stay unset for the empty form.
                ParentID = SortID;
            }
            Have = true;
        }
        else
        {
            // 栏目不存在
            Caption = "";
            // A missing row leaves ParentID at 0, which GetNavigation renders without a parent
            // link.
            ParentID = "0";
            Have = false;
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();
        // Returns 0 when a row with this id was found and 1 otherwise.
        if (Have == true)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// 获取当前栏目的ID
    /// </summary>
    /// <returns></returns>
    private int GetID()
    {
        // Only an edit value equal to "0" selects add mode; any other value GetInt returns selects
        // edit mode. This runs on every request because page fields are rebuilt for each one and
        // the save handler needs SortID and IsEdit.
        SortID = QueryStringSet.GetInt("id");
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
    /// 从表单数据中获取栏目数据
    /// </summary>
    /// <returns></returns>
    private int GetForm()
    {
        // Title, Caption, Keywords and Description are HTML-encoded here while Folder and Pew are
        // taken as typed; on a failed check the message is left in info_Content and 1 is returned
        // for but_Save_Click to show.
        Title = HttpUtility.HtmlEncode(txt_Title.Text.Trim());
        Caption = HttpUtility.HtmlEncode(txt_Caption.Text.Trim());
        Folder = txt_Folder.Text.Trim();
        Keywords = HttpUtility.HtmlEncode(txt_Keywords.Text.Trim());
        Description = HttpUtility.HtmlEncode(txt_Description.Text.Trim());
        Pew = txt_Pew.Text.Trim();
        ParentID = ddl_ParentID.SelectedValue;
        SortTemplet = lb_SortTemplet.SelectedValue;
        ReadTemplet = lb_ReadTemplet.SelectedValue;
        // 检查栏目名称是否为空
        if (Caption == "")
        {
            info_Content = "栏目名不可为空！";
            return 1;
        }
        // 检查栏目页面模板是否已经指定
        if (SortTemplet == "")
        {
            info_Content = "必须要指定本类栏目模板！";
            return 1;
        }
        // 检查栏目内容页模板是否已经指定
        if (ReadTemplet == "")
        {
            info_Content = "必须要指定本类栏目内容页默认模板！";
            return 1;
        }
        // A Pew that TextSet.IsInteger rejects becomes 88888. The stored Pew only decides the
        // sibling order that SetPew reads with order by Pew ASC before it rewrites Pew for every
        // row it reaches.
        if (TextSet.IsInteger(Pew) == false)
        {
            Pew = "88888";
        }
        // An empty Keywords falls back to the Caption with full-width commas turned into ASCII
        // ones; leading and trailing commas are trimmed in either case, so ",news," becomes
        // "news".
        if (Keywords == "")
        {
            Keywords = Caption;
            Keywords = Keywords.Replace('，', ',');
        }
        Keywords = Keywords.Trim(',');
        if (Title == "")
        {
            Title = Caption + "-" + Web.GetWebName();
        }
        if (Description == "")
        {
            Description = Caption + "," + Web.GetWebName();
        }
        if (Folder == "")
        {
            // Caption is already HTML-encoded at this point, so it is decoded before serving as
            // the source for the folder.
            Folder = HttpUtility.HtmlDecode(Caption);
        }
        // 重整栏目代码文件夹
        Folder = CHS2PinYin.GetPinYinSuoXie(Folder);
        // Backslashes and full-width slashes become '/', and spaces, quotes, commas, periods,
        // semicolons, asterisks and the full-width dash are removed in the forms listed.
        if (!string.IsNullOrEmpty(Folder))
        {
            Folder = Folder.Replace("\\", "/");
            Folder = Folder.Replace("／", "/");
            Folder = Folder.Replace("－", "");
            Folder = Folder.Replace(" ", "");
            Folder = Folder.Replace("　", "");
            Folder = Folder.Replace("//", "/");
            Folder = Folder.Replace("'", "");
            Folder = Folder.Replace("‘", "");
            Folder = Folder.Replace(",", "");
            Folder = Folder.Replace("，", "");
            Folder = Folder.Replace(".", "");
            Folder = Folder.Replace("*", "");
            Folder = Folder.Replace("。", "");
            Folder = Folder.Replace(";", "");
            Folder = Folder.Replace("；", "");
            // A path gets the "~/" prefix unless it starts with '/' or '~' or has '/' as its
            // second character, and then one trailing '/' is dropped: "news/" becomes "~/news/"
            // and then "~/news", while "a/b" stays as it is.
            if (Folder[0] != '/' && Folder[0] != '~' && (Folder.Length < 2 || Folder[1] != '/'))
            {
                Folder = "~/" + Folder;
            }
            if (Folder[Folder.Length - 1] == '/')
            {
                Folder = Folder.Substring(0, Folder.Length - 1);
            }
        }
        return 0;
    }

    /// <summary>
    /// 显示管理导航
    /// </summary>
    /// <returns></returns>
    private string GetNavigation()
    {
        string tmpHTML = "";
        tmpHTML = tmpHTML + "<strong>管理导航：</strong>";
        // 添加跟栏目管理列表
        tmpHTML = tmpHTML + " <a href=\"sort_list.aspx\">根栏目管理</a>";
        // 添加当前栏目统计父栏目管理
        if (Convert.ToInt32(ParentID) > 0)
        {
            // Only a positive ParentID gets a parent link, so a ParentID of 0 or below shows just
            // the root link.
            tmpHTML = tmpHTML + " <a href=\"sort_list.aspx?id=" + ParentID + "\">父栏目管理</a>";
        }
        return tmpHTML;
    }

    /// <summary>
    /// 保存修改或添加栏目
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void but_Save_Click(object sender, EventArgs e)
    {
        // 如果信息未填写完整，则显示提示信息
        if (GetForm() != 0)
        {
            // Validation fails before any connection is opened, so this exit has nothing to close.
            Info.Alert(info_Content, Page);
            return;
        }
        // 数据连接
        conn = new SqlConnection(ConnectionString);
        conn.Open();
        // 检查数据是否重复
        if (IsHave() == true)
        {
            // Every early exit after the connection is opened closes and disposes it before
            // returning.
            info_Content = "路径已经存在！";
            Info.Alert(info_Content, Page);
            conn.Close();
            conn.Dispose();
            return;
        }
        // 设置新当前栏目排序和父栏目深度（主要用于添加时）
        NowPew = 1;
        // Computed from the ParentID taken from the form, so it is the depth one level below the
        // chosen parent; both save paths store it, and SetPew may overwrite it for rows it
        // reaches.
        NowDepth = GetDepth();
        // 根据操作类别保存数据
        if (IsEdit == true)
        {
            if (UpdateEdit() != 0)
            {
                conn.Close();
                conn.Dispose();
                Info.Alert(info_Content, Page);
                return;
            }
        }
        else
        {
            // AddEdit returns no status; it sets ParentID to the id from the query string, which
            // the redirect below then uses.
            AddEdit();
        }
        // 关闭数据连接
        conn.Close();
        conn.Dispose();
        // 转到父栏目管理页面
        Response.Redirect("sort_list.aspx?id=" + ParentID);
    }

    /// <summary>
    /// 判断栏目路径是否存在
    /// </summary>
    /// <returns></returns>
    private bool IsHave()
    {
        bool Have;
        // When editing, the row's own id is excluded so that saving it with its current folder is
        // not reported as a duplicate. For example, row 7 with "~/news" conflicts only with
        // another row holding that folder. When adding, the filter becomes id<>0.
        string SqlStr = "select top 1 Caption, Folder, Title from [xn_Sort] where Folder=@Folder and id<>" + (IsEdit ? SortID : "0");
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        cmd.Parameters.AddWithValue("@Folder", Folder ?? "");
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            Have = true;
        }
        else
        {
            Have = false;
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();
        return Have;
    }

    /// <summary>
    /// 获取当前栏目的父栏目深度
    /// </summary>
    /// <returns></returns>
    private int GetDepth()
    {
        int Depth;
        // 获取父栏目的深度
        string SqlStr = "select Depth from [xn_Sort] where id=@ParentID";
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        cmd.Parameters.AddWithValue("@ParentID", ParentID ?? "");
        SqlDataReader dr = cmd.ExecuteReader();
        // Gives the depth for a child of ParentID: a parent stored with Depth 2 gives 3, and a
        // ParentID with no matching row gives 0.
        if (dr.Read() == false)
        {
            // 父栏目不存在（默认设置为根栏目的深度）
            Depth = 0;
        }
        else
        {
            Depth = Convert.ToInt32(dr["Depth"]) + 1;
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();
        return Depth;
    }

    /// <summary>
    /// 添加栏目
    /// </summary>
    private void AddEdit()
    {
        string SqlStr = "insert into [xn_Sort] (Caption, ParentID, Folder, Title, Keywords, Description, Pew, Depth, " +
            "SortTemplet, ReadTemplet) values (@Caption, @ParentID, @Folder, @Title, @Keywords, @Description, @Pew, @Depth, " +
            "@SortTemplet, @ReadTemplet)";
        // The same SqlCommand is reused for the ChildCount update below, so the @ParentID
        // parameter added for the insert also selects the parent row there.
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        // 将数据信息添加到数据库
        cmd.Parameters.AddWithValue("@Caption", Caption);
        cmd.Parameters.AddWithValue("@ParentID", ParentID);
        cmd.Parameters.AddWithValue("@Folder", Folder);
        cmd.Parameters.AddWithValue("@Title", Title);
        cmd.Parameters.AddWithValue("@Keywords", Keywords);
        cmd.Parameters.AddWithValue("@Description", Description);
        cmd.Parameters.AddWithValue("@Pew", Pew);
        cmd.Parameters.AddWithValue("@Depth", NowDepth);
        cmd.Parameters.AddWithValue("@SortTemplet", SortTemplet);
        cmd.Parameters.AddWithValue("@ReadTemplet", ReadTemplet);
        cmd.ExecuteNonQuery();
        // 统计父栏目的子栏目数
        SqlStr = "update [xn_Sort] set ChildCount=ChildCount+1 where id=@ParentID";
        cmd.CommandText = SqlStr;
        cmd.ExecuteNonQuery();
        // 获取新栏目id
        ParentID = SortID;
        SqlStr = "select top 1 id from [xn_Sort] order by id desc";
        cmd.CommandText = SqlStr;
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            SortID = dr["id"].ToString();
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();
        // Renumbers Pew and Depth for every row reachable from the rows with ParentID -1, which
        // places the new row by its position in the tree.
        SetPew(-1, 0);
    }
    /// <summary>
    /// 修改栏目
    /// </summary>
    /// <returns></returns>
    private int UpdateEdit()
    {
        // When no row has this id, OldParentID stays "0", nothing is written and the method
        // returns 0.
        string OldParentID = "0";
        bool Have = false;
        string SqlStr = "select Caption, ParentID, Folder, Title, Keywords, Description, Pew, ChildCount, ParentID, " +
            "Depth from [xn_Sort] where id=" + SortID;
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            Have = true;
            // 栏目存在，获取它的原始父栏目ID
            OldParentID = dr["ParentID"].ToString();
        }
        dr.Close();
        dr.Dispose();
        if (Have == true)
        {
            // 栏目未发生转移
            if (OldParentID == ParentID)
            {
                // 修改其他内容
                SqlStr = "update [xn_Sort] set Caption=@Caption, Folder=@Folder, Title=@Title, Keywords=@Keywords, " +
                    "Description=@Description, Pew=@Pew, Depth=@Depth, SortTemplet=@SortTemplet, ReadTemplet=@ReadTemplet, " +
                    "UpdateTime=@UpdateTime where id=" + SortID;
                // With the same parent, only the editable fields, Depth and UpdateTime change, and
                // no ChildCount is touched.
                cmd.CommandText = SqlStr;
                cmd.Parameters.AddWithValue("@Caption", Caption);
                cmd.Parameters.AddWithValue("@Folder", Folder);
                cmd.Parameters.AddWithValue("@Title", Title);
                cmd.Parameters.AddWithValue("@Keywords", Keywords);
                cmd.Parameters.AddWithValue("@Description", Description);
                cmd.Parameters.AddWithValue("@Pew", Pew);
                cmd.Parameters.AddWithValue("@Depth", NowDepth);
                cmd.Parameters.AddWithValue("@SortTemplet", SortTemplet);
                cmd.Parameters.AddWithValue("@ReadTemplet", ReadTemplet);
                cmd.Parameters.AddWithValue("@UpdateTime", System.DateTime.Now);
                cmd.ExecuteNonQuery();
            }
            // 栏目发生转移，但转移空间不包含自身
            else if (SortID != ParentID)
            {
                // 检查操作是否合法
                bool IsHave = false;
                // Walks up from the chosen parent to check that the move would not place the row
                // under its own descendant. With rows 9 under 5 under 1, editing 1 and choosing
                // parent 9 reads 9's parent 5, then 5's parent 1. That equals SortID, so IsHave
                // becomes true and the move is refused.
                string GetParentID = ParentID;
                cmd.Parameters.AddWithValue("@GetParentID", GetParentID ?? "");
                do
                {
                    SqlStr = "Select Top 1 ParentID From [xn_Sort] Where id=@GetParentID";
                    cmd.CommandText = SqlStr;
                    cmd.Parameters["@GetParentID"].Value = GetParentID ?? "";
                    dr = cmd.ExecuteReader();
                    // 获取父栏目成功
                    if (dr.Read())
                    {
                        GetParentID = dr["ParentID"].ToString();
                        dr.Close();
                        // 栏目已经是根栏目
                        if (Convert.ToInt32(GetParentID) < 1)
                        {
                            // A parent id below 1 or a missing row ends the walk without a match,
                            // and the move is allowed.
                            break;
                        }
                        // 找到该栏目
                        else if (SortID == GetParentID)
                        {
                            IsHave = true; break;
                        }
                    }
                    // 栏目不存在
                    else
                    {
                        dr.Close();
                        break;
                    }
                }
                // 一直查找到栏目为根栏目为止
                while (true);
                // Every path inside the loop has already closed the reader, so only disposal is
                // left.
                dr.Dispose();
                // 未找到该栏目下的子栏目
                if (IsHave == false)
                {
                    // 修改自身栏目数据
                    SqlStr = "update [xn_Sort] set ParentID=@ParentID, Caption=@Caption, Folder=@Folder, Title=@Title, Keywords=@Keywords, " +
                        "Description=@Description, Pew=@Pew, Depth=@Depth, SortTemplet=@SortTemplet, ReadTemplet=@ReadTemplet, " +
                        "UpdateTime=@UpdateTime where id=" + SortID;
                    cmd.CommandText = SqlStr;
                    // The row is updated first, then the old parent's ChildCount is lowered and
                    // the new parent's raised, the last statement reusing the @ParentID parameter
                    // added here.
                    cmd.Parameters.AddWithValue("@ParentID", ParentID);
                    cmd.Parameters.AddWithValue("@Caption", Caption);
                    cmd.Parameters.AddWithValue("@Folder", Folder);
                    cmd.Parameters.AddWithValue("@Title", Title);
                    cmd.Parameters.AddWithValue("@Keywords", Keywords);
                    cmd.Parameters.AddWithValue("@Description", Description);
                    cmd.Parameters.AddWithValue("@Pew", Pew);
                    cmd.Parameters.AddWithValue("@Depth", NowDepth);
                    cmd.Parameters.AddWithValue("@SortTemplet", SortTemplet);
                    cmd.Parameters.AddWithValue("@ReadTemplet", ReadTemplet);
                    cmd.Parameters.AddWithValue("@UpdateTime", System.DateTime.Now);
                    cmd.ExecuteNonQuery();
                    // 原始栏目减掉一个栏目名称
                    SqlStr = "update [xn_Sort] set ChildCount=ChildCount-1 where id=" + OldParentID;
                    cmd.CommandText = SqlStr;
                    cmd.ExecuteNonQuery();
                    // 新的栏目增加一个栏目名称
                    SqlStr = "update [xn_Sort] set ChildCount=ChildCount+1 where id=@ParentID";
                    cmd.CommandText = SqlStr;
                    cmd.ExecuteNonQuery();
                }
                // 找到了该栏目下的子栏目
                else
                {
                    cmd.Dispose();
                    info_Content = "[" + Caption + "] 不可以设定父栏目为自身下级子栏目！";
                    // Both refusals, 2 here and 1 below, leave the message in info_Content, which
                    // but_Save_Click shows after closing the connection.
                    return 2;
                }
            }
            // 不可以是栏目父栏目是自身
            else
            {
                cmd.Dispose();
                info_Content = "[" + Caption + "] 不可以设定父栏目为自身！";
                return 1;
            }
            cmd.Dispose();
            // Runs after either successful update so Pew and Depth follow any move.
            SetPew(-1, 0);
        }
        else
        {
            cmd.Dispose();
        }
        return 0;
    }

    /// <summary>
    /// 设置栏目自定义排序和父栏目深度
    /// </summary>
    /// <param name="ParentID">父栏目ID</param>
    /// <param name="Depth">父栏目等级</param>
    private void SetPew(int ParentID, int Depth)
    {
        // Numbers the tree depth-first from the rows whose ParentID equals the argument, in Pew
        // order. Each row gets the next NowPew value and the given Depth, and any row with
        // ChildCount above 0 is recursed into with Depth+1. For siblings A, which has one child
        // A1, and B, starting with NowPew 1: A gets 1 at depth 0, A1 gets 2 at depth 1, and B gets
        // 3.
        string SqlStr;
        int NowID, ChildCount;
        // The reader on conn1 stays open for the whole loop and an open SqlDataReader keeps its
        // connection busy, so the updates go through conn2; each recursive call opens its own
        // pair, so N levels hold up to 2N connections at once.
        SqlConnection conn1 = new SqlConnection(ConnectionString);
        conn1.Open();
        SqlConnection conn2 = new SqlConnection(ConnectionString);
        conn2.Open();
        SqlCommand cmd2 = new SqlCommand();
        cmd2.Connection = conn2;
        SqlStr = "select id, ChildCount, Pew, Depth from [xn_Sort] where ParentID=" + ParentID.ToString() + " order by Pew ASC";
        SqlCommand cmd1 = new SqlCommand(SqlStr, conn1);
        SqlDataReader dr = cmd1.ExecuteReader();
        while (dr.Read())
        {
            NowID = Convert.ToInt32(dr["id"]);
            // Recursion follows the stored ChildCount, which AddEdit and UpdateEdit adjust
            // whenever they change a row's parent.
            ChildCount = Convert.ToInt32(dr["ChildCount"]);
            SqlStr = "update [xn_Sort] set Pew=" + this.NowPew + ", Depth=" + Depth.ToString() + 
                " where id=" + NowID.ToString();
            cmd2.CommandText = SqlStr;
            cmd2.ExecuteNonQuery();
            this.NowPew++;
            if (ChildCount > 0)
            {
                SetPew(NowID, Depth + 1);
            }
        }
        cmd2.Dispose();
        conn2.Close();
        conn2.Dispose();
        conn1.Close();
        conn1.Dispose();
    }
}
