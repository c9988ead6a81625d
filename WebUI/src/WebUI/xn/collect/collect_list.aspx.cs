/*
 * Lists collection items ten per page, joined with their sort caption, and carries out delete and
 * copy requests that arrive in the query string. On every request, GetID first validates ItemID
 * and NowPage. A usable ItemID runs DelItem or CopyItem, and each of these redirects back to the
 * list at the same page, which ends the request before the list is built. Otherwise init opens the
 * shared connection and GetItemList renders the rows and the pagination into Lit_ItemList. Each
 * row's delete and copy links point back to this page with ItemID, NowPage and, for a copy, fz=1.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CMS.Config;
using CMS.Common;
using rallarix.fun;
using CMS.Business.xn.collect;
using CMS.Business.comm;

namespace WebUI.xn.collect
{
    public partial class collect_list : System.Web.UI.Page
    {
        /// <summary>
        /// Opened and closed by init and read by GetItemList, so GetItemList must only run while
        /// init holds it open; DelItem assigns its own connection to this field.
        /// </summary>
        private SqlConnection conn;
        /// <summary>
        /// Page number kept as text; GetID makes it an integer string and GetItemList clamps it
        /// into the page range.
        /// </summary>
        private string NowPage;
        /// <summary>
        /// After GetID this holds either "0" (no action) or a SQL comparison suffix appended to
        /// "id": "=5" for one id, " in (3,4)" for a comma list.
        /// </summary>
        private string ItemID;
        /// <summary>
        /// The list URL for the current page, copied into txt_ThisUrl.
        /// </summary>
        private string ThisUrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            init();
        }
        //初始化
        private int init()
        {
            // Must run first: it fills ThisUrl and may redirect away, in which case nothing below
            // runs.
            GetID();
            txt_ThisUrl.Text = ThisUrl;
            if (!this.Page.IsPostBack)
            {
                but_DEL.Attributes.Add("onclick", "del();");
            }
            conn = new SqlConnection(DB.ConnectionString);//从配置文件中读取连接数据库的字符串
            conn.Open();

            // The connection must already be open here, since GetItemList uses it without opening
            // it.
            Lit_ItemList.Text = GetItemList();

            conn.Close();
            conn.Dispose();
            return 0;
        }
        //获取ID
        private int GetID()
        {
            ItemID = Request.QueryString["ItemID"];
            NowPage = Request.QueryString["NowPage"];
            String fz = Request.QueryString["fz"];
            if (ItemID != null)
            {
                // A single value must be an integer to become "=N"; anything else turns into "0",
                // meaning no action.
                if (ItemID.IndexOf(',') == -1)
                {
                    if (!TextSet.IsInteger(ItemID))
                    {
                        ItemID = "0";
                    }
                    else
                    {
                        ItemID = "=" + ItemID;
                    }
                }
                else
                {
                    bool allInteger = true;
                    // For a list such as "3, 4", every part is trimmed and checked, so a single
                    // non-integer part cancels the whole request.
                    foreach (string part in ItemID.Split(','))
                    {
                        if (!TextSet.IsInteger(part.Trim()))
                        {
                            allInteger = false;
                        }
                    }
                    if (allInteger)
                    {
                        ItemID = " in (" + ItemID + ")";
                    }
                    else
                    {
                        ItemID = "0";
                    }
                }
            }
            else
            {
                ItemID = "0";
            }
            // Anything TextSet.IsInteger rejects falls back to page 1.
            if (!TextSet.IsInteger(NowPage))
            {
                NowPage = "1";
            }
            ThisUrl = HttpUtility.UrlPathEncode("collect_list.aspx?NowPage=" + NowPage);
            // A valid id runs exactly one action: fz=1 copies and any other fz value deletes.
            if (ItemID != "0")
            {
                if (fz == "1")
                {
                    CopyItem();
                }
                else
                {
                    DelItem();
                }
            }
            return 0;
        }
        //复制项目
        private void CopyItem()
        {
            // A fresh item object for id "0" is loaded and saved before the source item is read
            // into the same object.
            CollectItem item = new CollectItem("0");
            item.GetCollectItem();
            item.SaveCollectItem();

            // Removing "=" turns a single-id suffix such as "=5" back into the bare id "5".
            item.GetCollectItem(ItemID.Replace("=", ""));
            // The loaded item gets a "-复件" name suffix and the current time before it is saved
            // again.
            item.ItemName = item.ItemName + "-复件";
            item.UpdateTime = System.DateTime.Now.ToString();
            item.SaveCollectItem();

            Response.Redirect("collect_list.aspx?NowPage=" + NowPage);
        }
        //删除项目
        private void DelItem()
        {
            // For example, ItemID "=5" gives "delete [xn_Collect] where id=5" and " in (3,4)"
            // gives "where id in (3,4)".
            string sql = "delete [xn_Collect] where id" + ItemID;
            conn = new SqlConnection(DB.ConnectionString);//从配置文件中读取连接数据库的字符串
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
            Response.Redirect("collect_list.aspx?NowPage=" + NowPage);
        }
        //获取项目列表
        private string GetItemList()
        {
            int i;
            bool IsColor = true;
            int ItemCount = 0;
            String ItemList = "";
            SqlDataReader sdr;
            SqlCommand comm = new SqlCommand();
            comm.Connection = conn;
            comm.CommandText = "select count(*) as ItemCount from [xn_Collect]";
            sdr = comm.ExecuteReader();
            if (sdr.Read())
                ItemCount = Convert.ToInt32(sdr["ItemCount"]);
            sdr.Close();
            sdr.Dispose();
            // Converts the row count into a page count by rounding up: 25 rows give 2 + 1 = 3
            // pages and 20 rows give 2.
            if (ItemCount % 10 == 0)
                ItemCount = ItemCount / 10;
            else
                ItemCount = ItemCount / 10 + 1;
            // An empty table still reports one page so that the page clamp below stays valid.
            if (ItemCount == 0)
                ItemCount = 1;
            if (int.Parse(NowPage) < 1)
                NowPage = "1";
            // A page past the end is pulled back, for example NowPage 7 with 3 pages becomes "3".
            if (int.Parse(NowPage) > ItemCount)
                NowPage = ItemCount.ToString();
            
            sdr = PageSet.GetPageDataReader(10, Convert.ToInt32(NowPage), "xn_Collect.id as ItemID, xn_Collect.ItemName, xn_Sort.Caption, xn_Collect.IsOK, xn_Collect.UpdateTime", "[xn_Collect],[xn_Sort]", "xn_Collect.UpdateTime", false, "xn_Sort.id=xn_Collect.SortID", ref comm);
            // The loop stops at ten rows or when the reader runs out, so the last page may be
            // short.
            for (i = 0; i < 10; i++)
            {
                if (!sdr.Read())
                    break;
                String ItemID = sdr["ItemID"].ToString();
                String ItemName=HttpUtility.HtmlEncode(sdr["ItemName"].ToString());
                // The name is escaped for a JavaScript string and then for HTML, because it sits
                // inside a quoted confirm() call within an onclick attribute.
                String ItemNameJs = HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sdr["ItemName"].ToString()));
                String SortName = HttpUtility.HtmlEncode(sdr["Caption"].ToString());
                String IsOK = sdr["IsOK"].ToString();
                string UpdateTime = sdr["UpdateTime"].ToString(); 
                // Rows alternate, starting with the "odd" class on the first row.
                if (IsColor)
                {
                    ItemList = ItemList + "<tr class=\"odd\">";
                }
                else
                {
                    ItemList = ItemList + "<tr>";
                }
                IsColor = !IsColor;
                // The checkbox value carries the item id for the client-side selection.
                ItemList = ItemList + "<td><input name=\"chk_ID\" type=\"checkbox\" id=\"chk_ID" + ItemID + "\" value=\"" + ItemID + "\" /></td>";
                ItemList = ItemList + "<td>" + ItemID + "</td>";
                ItemList = ItemList + "<td>";
                ItemList = ItemList + "<a href=\"collect_edit.aspx?ItemID=" + ItemID + "\" title=\"点击修改\">";
                ItemList = ItemList + ItemName + "</a></td>";
                ItemList = ItemList + "<td>";
                ItemList = ItemList + "<a onclick=\"if(window.confirm('你确定要删除采集项目["+ItemNameJs+"]么？')){window.location.href='collect_list.aspx?ItemID=" + ItemID + "&NowPage=" + NowPage + "'};\" class=\"an\">删除</a>"
                    + "<a onclick=\"if(window.confirm('你确定要复制采集项目[" + ItemNameJs + "]么？')){window.location.href='collect_list.aspx?fz=1&ItemID=" + ItemID + "&NowPage=" + NowPage + "'};\" class=\"an\">复制</a>";
                ItemList = ItemList + "</td>";
                ItemList = ItemList + "<td>" + SortName + "</td>";
                ItemList = ItemList + "<td>" + IsOK + "</td>";
                ItemList = ItemList + "<td>" + UpdateTime + "</td>";
                ItemList = ItemList + "</tr>";
            }
            sdr.Close();
            sdr.Dispose();
            comm.Dispose();

            ItemList = ItemList + "<tr><td colspan=\"7\" class=\"pagination\">";

            PageSet page = new PageSet();
            // The page links carry ItemID=0, so following them never triggers a delete or a copy;
            // "&amp;" is the HTML-escaped ampersand inside the href.
            ItemList = ItemList + page.GetPagination(10, ItemCount, Convert.ToInt32(NowPage), "个", "collect_list.aspx?ItemID=0&amp;NowPage=");

            ItemList = ItemList + "</td></tr>";

            return ItemList;
        }
    }
}
