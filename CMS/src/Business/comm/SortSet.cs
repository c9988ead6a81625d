/*
 * Reads the category tree stored in the xn_Sort table and turns it into id collections, picker
 * controls and a delimited text list. The id helpers walk the tree recursively by ParentID,
 * opening a connection at each call level and using each row's ChildCount to decide whether to
 * descend. The control and text builders read every category in one pass ordered by Pew, draw an
 * indented tree from the stored Depth and ChildCount, and run on a connection the caller has
 * already opened and still owns. SetTempletList scans the template folder on disk for matching
 * html files.
 */
using System;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web;
using System.Collections.Generic;
using CMS.Config;
using rallarix.fun;

namespace CMS.Business
{
    namespace comm
    {
        /// <summary>
        /// All members are static and keep no state between calls; each query reads xn_Sort afresh.
        /// </summary>
        public class SortSet
        {

            #region 获取该栏目以及所有它的下级

            /// <summary>
            /// 存储该栏目以及所有它的下级到List
            /// </summary>
            /// <param name="ParentID">栏目ID</param>
            public static void GetMeAndAllMySort(string ParentID, ref List<string> arrSortID)
            {
                // Pre-order walk: the given id goes in first, then its children in UpdateTime
                // order, and a parent always lands ahead of its descendants. For 1 with children 2
                // and 4, and 3 under 2, calling with "1" on an empty list yields 1, 2, 3, 4 when 2
                // sorts before 4. The list is only appended to, never cleared, so new ids follow
                // whatever the caller already put in it.
                arrSortID.Add(ParentID);
                string SortID;
                int ChildCount;
                // Each recursion level keeps its own connection open until its loop finishes, so a
                // walk n levels deep holds n open connections at its deepest point.
                SqlConnection conn = new SqlConnection(DB.ConnectionString);
                conn.Open();
                SqlCommand comm = new SqlCommand("select id, ChildCount from [xn_Sort] where ParentID=@ParentID order by UpdateTime ASC", conn);
                comm.Parameters.AddWithValue("@ParentID", ParentID);
                SqlDataReader dr = comm.ExecuteReader();
                while (dr.Read())
                {
                    SortID = dr["id"].ToString();
                    ChildCount = System.Convert.ToInt32(dr["ChildCount"]);

                    // The stored ChildCount, not a fresh query, decides whether to descend; a
                    // child with ChildCount above zero is added by the first line of the recursive
                    // call, so it is not added again here.
                    if (ChildCount > 0)
                    {
                        GetMeAndAllMySort(SortID, ref arrSortID);//递归调用自己以获取下级的下级
                    }
                    else
                    {
                        arrSortID.Add(SortID);
                    }
                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
            #endregion

            #region 获取该栏目的下级所有终级栏目
            /// <summary>
            /// 返回该栏目的下级所有终级栏目的ID
            /// </summary>
            /// <param name="ParentID">栏目ID</param>
            /// <returns>终级栏目ID，用逗号隔开</returns>
            public static string GetMySort(string ParentID)
            {
                // Result is the leaf ids, each preceded by a comma, in Pew order, with no trailing
                // comma. Example: 1 has children 2 (ChildCount 1) and 5 (ChildCount 0), and 2 has
                // leaf 3; GetMySort("1") returns ",3,5" when 2 sorts before 5. Callers have to
                // drop or tolerate the leading comma.
                string StrSortID = "";
                string SortID;
                int ChildCount;
                SqlConnection conn = new SqlConnection(DB.ConnectionString);
                conn.Open();
                SqlCommand comm = new SqlCommand("select id, ChildCount from [xn_Sort] where ParentID=@ParentID order by Pew ASC", conn);
                comm.Parameters.AddWithValue("@ParentID", ParentID);
                SqlDataReader dr = comm.ExecuteReader();
                // Reading once before the do-while lets the first Read double as the empty check,
                // so the else branch can tell a category with no child rows from one that has
                // them.
                if (dr.Read())
                {
                    do
                    {
                        SortID = dr["id"].ToString();
                        ChildCount = System.Convert.ToInt32(dr["ChildCount"]);

                        if (ChildCount > 0)
                        {
                            StrSortID += GetMySort(SortID);
                        }
                        else
                        {
                            StrSortID += "," + SortID;
                        }
                    }
                    while (dr.Read());
                }
                else//如果该栏目没有下级，就返回栏目本身
                {
                    // This also covers a child whose ChildCount is above zero but which has no
                    // rows under it: the recursive call then returns that child's own id, for
                    // example ",2".
                    StrSortID += "," + ParentID;
                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                conn.Close();
                conn.Dispose();

                return StrSortID;
            }

            /// <summary>
            /// 返回有下级栏目的下级ID
            /// </summary>
            /// <param name="ParentID">栏目ID</param>
            /// <returns>有下级栏目ID，用逗号隔开</returns>
            public static string GetMyBigSort(string ParentID)
            {
                // Collects only descendants whose ChildCount is above zero; leaves and the given
                // id itself are left out, and a category without such descendants returns "".
                // Deeper ids come before their parent. Example: 1 → 2 → 3 with 3 a leaf gives
                // ",2"; if 3 has ChildCount above zero with leaf 4 under it, the result is ",3,2".
                string StrSortID = "";
                string SortID;
                int ChildCount;
                SqlConnection conn = new SqlConnection(DB.ConnectionString);
                conn.Open();
                SqlCommand comm = new SqlCommand("select id, ChildCount from [xn_Sort] where ParentID=@ParentID order by Pew ASC", conn);
                comm.Parameters.AddWithValue("@ParentID", ParentID);
                SqlDataReader dr = comm.ExecuteReader();
                while (dr.Read())
                {
                    SortID = dr["id"].ToString();
                    ChildCount = System.Convert.ToInt32(dr["ChildCount"]);
                    if (ChildCount > 0)
                    {
                        // The recursive result is appended before the child's own id, which is why
                        // descendants precede their ancestors in the string.
                        StrSortID += GetMyBigSort(SortID);
                        StrSortID += "," + SortID;
                    }

                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                conn.Close();
                conn.Dispose();

                return StrSortID;
            }
            #endregion

            #region 设置栏目树列表（DropDownList用）
            /// <summary>
            /// 设置栏目树列表（DropDownList用）
            /// </summary>
            /// <param name="ddl_SortID">栏目列表的DropDownList控件名称</param>
            /// <param name="SortID">用于定位的栏目ID</param>
            public static int SetSortSelect(ref DropDownList ddl_SortID, string SortID, ref SqlConnection conn)
            {
                // Needs conn already open; the reader and command are disposed here, but the
                // connection is left open for the caller. Existing items are cleared first, and
                // the indented drawing only reads correctly if the Pew order lists children
                // beneath their parent.
                string sSortID, sCaption;
                int ii, iLength, iChildCount;

                string sql = "select id, Caption, Depth, ChildCount from [xn_Sort] order by Pew";
                ddl_SortID.Items.Clear();
                SqlCommand comm = new SqlCommand(sql, conn);
                SqlDataReader dr = comm.ExecuteReader();
                while (dr.Read())
                {
                    sSortID = System.Convert.ToString(dr["id"]);
                    sCaption = System.Convert.ToString(dr["Caption"]);
                    iLength = System.Convert.ToInt32(dr["Depth"]);
                    iChildCount = System.Convert.ToInt32(dr["ChildCount"]);
                    // Depth 0 rows get no marker; deeper rows get "├ " when ChildCount is above
                    // zero and "┝ " for a leaf, then one full-width space for each level beyond
                    // the first. Example: a leaf at Depth 3 titled News becomes two full-width
                    // spaces followed by "┝ News".
                    if (iLength > 0)
                    {
                        if (iChildCount > 0)
                        {
                            sCaption = "├ " + sCaption;
                        }
                        else
                        {
                            sCaption = "┝ " + sCaption;
                        }
                    }
                    for (ii = 1; ii < iLength; ii++)
                    {
                        sCaption = "　" + sCaption;
                    }
                    // Decoding runs on the whole prefixed caption, so entities stored in Caption
                    // show up as their characters in the list.
                    sCaption = HttpUtility.HtmlDecode(sCaption);
                    ddl_SortID.Items.Add(new ListItem(sCaption, sSortID));
                    // Plain string comparison with each row's id; if SortID matches no row, this
                    // method selects nothing.
                    if (sSortID == SortID)
                    {
                        ddl_SortID.Items[ddl_SortID.Items.Count - 1].Selected = true;
                    }
                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                // Always 0; the value carries no status.
                return 0;
            }
            #endregion

            #region 设置栏目树列表（ListBox用）
            /// <summary>
            /// 设置栏目树列表（ListBox用）
            /// </summary>
            /// <param name="ddl_SortID">栏目列表的ListBox控件名称</param>
            /// <param name="SortID">用于定位的栏目ID</param>
            public static int SetSortSelect(ref ListBox ddl_SortID, string SortID, ref SqlConnection conn)
            {
                // Same rows, markers and selection rules as the DropDownList overload, filling a
                // ListBox instead; conn again has to be open and stays open.
                string sSortID, sCaption;
                int ii, iLength, iChildCount;

                string sql = "select id, Caption, Depth, ChildCount from [xn_Sort] order by Pew";
                ddl_SortID.Items.Clear();
                SqlCommand comm = new SqlCommand(sql, conn);
                SqlDataReader dr = comm.ExecuteReader();
                while (dr.Read())
                {
                    sSortID = System.Convert.ToString(dr["id"]);
                    sCaption = System.Convert.ToString(dr["Caption"]);
                    iLength = System.Convert.ToInt32(dr["Depth"]);
                    iChildCount = System.Convert.ToInt32(dr["ChildCount"]);
                    if (iLength > 0)
                    {
                        if (iChildCount > 0)
                        {
                            sCaption = "├ " + sCaption;
                        }
                        else
                        {
                            sCaption = "┝ " + sCaption;
                        }
                    }
                    for (ii = 1; ii < iLength; ii++)
                    {
                        sCaption = "　" + sCaption;
                    }
                    sCaption = HttpUtility.HtmlDecode(sCaption);
                    ddl_SortID.Items.Add(new ListItem(sCaption, sSortID));
                    if (sSortID == SortID)
                    {
                        ddl_SortID.Items[ddl_SortID.Items.Count - 1].Selected = true;
                    }
                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                return 0;
            }
            #endregion

            #region 扫描模板列表
            public static void SetTempletList(ref ListBox lb_Templet, string Templet, string First)
            {
                // Clears the list, then adds every file in the template folder whose name starts
                // with First ignoring case, is longer than First, and whose extension from
                // FileSet.GetFileExt equals html ignoring case. Item text is the file name and the
                // value is Img.TempletPath plus "/" plus that name. Example: First "list" matches
                // List_news.html, but a file whose whole name is "list" is too short.
                lb_Templet.Items.Clear();
                try
                {
                    System.IO.DirectoryInfo myDirectory = new System.IO.DirectoryInfo(FileSet.GetMapPath(Img.TempletPath));
                    System.IO.FileInfo[] myInfo = myDirectory.GetFiles();
                    foreach (System.IO.FileInfo f in myInfo)
                    {
                        if (f.Name.Length > First.Length && f.Name.Substring(0, First.Length).ToLower() == First.ToLower() && FileSet.GetFileExt(f.Name).ToLower() == "html")
                        {
                        lb_Templet.Items.Add(new ListItem(f.Name, Img.TempletPath + "/" + f.Name));
                    }

                }
                    // Selection by value runs after the scan, so Templet has to be in the
                    // TempletPath/name form. Any exception in the block, such as a missing folder,
                    // is swallowed, and the list keeps whatever items were added before the
                    // failure.
                    lb_Templet.SelectedValue = Templet;
                }
                catch
                {
                }
            }
            #endregion

            #region 获取次要栏目数据
            /// <summary>
            /// 读取栏目数据，将栏目转化为Javascript数组
            /// </summary>
            public static string GetBeyondSortData(ref SqlConnection conn)
            {
                // Builds one string of id@caption entries joined by $, with captions drawn by the
                // same marker rules as SetSortSelect. Example: row 1 News at Depth 0 and row 2
                // Sports, a leaf at Depth 1, give "1@News$2@┝ Sports". The connection must already
                // be open and is not closed here.
                string sArr = "";
                string sSortID, sCaption;
                int ii, iLength, iChildCount;

                string sql = "select id, Caption, Depth, ChildCount from [xn_Sort] order by Pew";
                SqlCommand comm = new SqlCommand(sql, conn);
                SqlDataReader dr = comm.ExecuteReader();
                while (dr.Read())
                {
                    sSortID = System.Convert.ToString(dr["id"]);
                    sCaption = System.Convert.ToString(dr["Caption"]);
                    iLength = System.Convert.ToInt32(dr["Depth"]);
                    iChildCount = System.Convert.ToInt32(dr["ChildCount"]);
                    if (iLength > 0)
                    {
                        if (iChildCount > 0)
                        {
                            sCaption = "├ " + sCaption;
                        }
                        else
                        {
                            sCaption = "┝ " + sCaption;
                        }
                    }
                    for (ii = 1; ii < iLength; ii++)
                    {
                        sCaption = "　" + sCaption;
                    }
                    sCaption = HttpUtility.HtmlDecode(sCaption);
                    sArr += "$" + sSortID + "@" + sCaption;
                }
                dr.Close();
                dr.Dispose();
                comm.Dispose();
                // Every entry is written with a leading $, so the first character is dropped; with
                // no rows this step is skipped and "" is returned.
                if (sArr != "")
                {
                    sArr = sArr.Substring(1);
                }
                return sArr;
            }
            #endregion
        }
    }
}
