/*
 * Provides an admin page that moves all articles from sort A to sort B, optionally deleting A
 * afterwards. Each of the two action buttons has a companion button that toggles whether it is
 * enabled. Unite checks that A and B differ and that both have a ChildCount of 0. It then
 * reassigns the articles, and when deleting it removes A and decrements its parent's ChildCount.
 * Finally it reloads both drop-downs with B selected, and every outcome leaves a message in
 * info_Content for the click handler to show.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using rallarix.fun;
using CMS.Config;
using CMS.Business.comm;

public class xn_sort_sort_unite : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected DropDownList ddl_SortIDA;
    protected DropDownList ddl_SortIDB;
    protected Button but_UniteOnly;
    protected Button but_QRHBOnly;
    protected Button but_UniteAndDelA;
    protected Button but_QRHBAndDelA;
    /// <summary>
    /// Opened in Page_Load on first load and in Unite; IsSonSort needs it to be open.
    /// </summary>
    private SqlConnection conn;
    /// <summary>
    /// Holds the result message set by Unite or IsSonSort, which is shown after each unite click.
    /// </summary>
    private string info_Content;
    protected void Page_Load(object sender, EventArgs e)
    {

        if (UserID.GetUserID() == "0")
        {
            Response.Redirect("../login.aspx");
        }

        if (!this.Page.IsPostBack)
        {
            conn = new SqlConnection(DB.ConnectionString);
            conn.Open();
            // Both lists start with "0" as the selected value.
            SortSet.SetSortSelect(ref ddl_SortIDA, "0", ref conn);
            SortSet.SetSortSelect(ref ddl_SortIDB, "0", ref conn);
            conn.Close();
            conn.Dispose();
        }
    }
    /// <summary>
    /// Returns true when ChildCount is 0; a missing row also leaves ChildCount at 0 and counts as a
    /// leaf.
    /// </summary>
    private bool IsSonSort(string SortID)
    {
        //只有叶子栏目才可以被删除
        int ChildCount=0;
        SqlCommand cmd = new SqlCommand("select top 1 ChildCount from [xn_Sort] where ID=@ID", conn);
        cmd.Parameters.AddWithValue("@ID", SortID);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read())
        {
            ChildCount = Convert.ToInt32(dr["ChildCount"]);
        }
        dr.Close();
        dr.Dispose();
        cmd.Dispose();
        if (ChildCount == 0)
        {
            return true;
        }
        else
        {
            info_Content = "此栏目下包含子栏目，不允许转移！";
            return false;
        }
    } 
    /// <summary>
    /// Each click flips the paired action button between enabled and disabled and swaps this
    /// button's label.
    /// </summary>
    protected void but_QRHBOnly_Click(object sender, EventArgs e)
    {
        if (but_UniteOnly.Enabled == true)
        {
            but_UniteOnly.Enabled = false;
            but_QRHBOnly.Text = "丢掉保险";
        }
        else
        {
            but_UniteOnly.Enabled = true;
            but_QRHBOnly.Text = "开启保险";
        }
    }
    protected void but_QRHBAndDelA_Click(object sender, EventArgs e)
    {
        if (but_UniteAndDelA.Enabled == true)
        {
            but_UniteAndDelA.Enabled = false;
            but_QRHBAndDelA.Text = "丢掉保险";
        }
        else
        {
            but_UniteAndDelA.Enabled = true;
            but_QRHBAndDelA.Text = "开启保险";
        }
    }
    protected void but_UniteOnly_Click(object sender, EventArgs e)
    {
        Unite(false);
        Info.Alert(info_Content, this.Page);
    }
    /// <summary>
    /// 合并的具体函数
    /// </summary>
    /// <param name="Del">是否删除</param>
    /// <returns>0成功1A栏目和B栏目相同2栏目不是栏目</returns>
    private int Unite(bool Del)
    {
        string SortIDA = ddl_SortIDA.SelectedValue;
        string SortIDB = ddl_SortIDB.SelectedValue;

        conn = new SqlConnection(DB.ConnectionString);
        conn.Open();
        // Choosing the same sort for both A and B returns 1 without changing anything.
        if (SortIDA != SortIDB)
        {
            //判断是否是叶子栏目（有XN_ARTICLE中数据的也就是是叶子栏目）
            if (IsSonSort(SortIDB) && IsSonSort(SortIDA))
            {
                //1没有错误 开始移动数据
                String SQL = "update [xn_Article] set SortID=@SortIDB where SortID=@SortIDA";
                SqlCommand cmd = new SqlCommand(SQL, conn);
                cmd.Parameters.AddWithValue("@SortIDB", SortIDB);
                cmd.Parameters.AddWithValue("@SortIDA", SortIDA);
                cmd.ExecuteNonQuery();

                if (Del == true)
                {
                    string ParentID = "0";
                    bool IsFindParent = false;
                    // The same command is reused, so @SortIDA and @SortIDB stay attached, and
                    // @ParentID is added only before the last statement.
                    SQL = "select ParentID from [xn_Sort] where id=@SortIDA";
                    cmd.CommandText = SQL;
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        ParentID = dr["ParentID"].ToString();
                        IsFindParent = true;
                    }
                    dr.Close();
                    dr.Dispose();
                    // If A's row is not found, nothing is deleted and no count changes, but the
                    // articles have already moved.
                    if (IsFindParent == true)
                    {
                        SQL = "delete [xn_Sort] where id=@SortIDA";
                        cmd.CommandText = SQL;
                        cmd.ExecuteNonQuery();

                        // This keeps the parent's ChildCount in line with the deletion; for
                        // example, a parent with 3 children drops to 2.
                        SQL = "update [xn_Sort] set ChildCount=ChildCount-1 where id=@ParentID";
                        cmd.CommandText = SQL;
                        cmd.Parameters.AddWithValue("@ParentID", ParentID);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            else
            {
                info_Content = "只有叶子栏目中的文章才可以转移";
                conn.Close();
                conn.Dispose();
                return 2;
            }
        }
        else
        {
            info_Content = "自己转移给自己无意义！";
            conn.Close();
            conn.Dispose();
            return 1;
        }
        // Both lists are reloaded with B selected, so a deleted A no longer appears.
        SortSet.SetSortSelect(ref ddl_SortIDA, SortIDB, ref conn);
        SortSet.SetSortSelect(ref ddl_SortIDB, SortIDB, ref conn);
        conn.Close();
        conn.Dispose();
        // The success message says whether A was deleted or left empty.
        if (Del == true)
        {
            info_Content = "成功了! A栏目中的文章已经全部转移到B栏目,最后A栏目被删除";
        }
        else
        {
            info_Content = "成功了! A栏目中的文章已经全部转移到B栏目,A栏目继续存在但已无文章";
        }
        return 0;
    }
    protected void but_UniteAndDelA_Click(object sender, EventArgs e)
    {
        Unite(true);
        Info.Alert(info_Content, this.Page);
    }
}
