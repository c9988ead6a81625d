/*
 * Shows collection items ten per page with their sort caption, each with a link that asks for
 * confirmation and then opens collect_begin.aspx for that item. GetID normalizes NowPage. On the
 * first, non-postback load, init opens the shared connection, lets GetItemList count rows, clamp
 * the page and render the table rows into Lit_ItemList, and then closes the connection.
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
    public partial class collect_readylist : System.Web.UI.Page
    {
        /// <summary>
        /// Opened and closed only by init around the GetItemList call.
        /// </summary>
        private SqlConnection conn;
        /// <summary>
        /// Page number as text, made an integer string by GetID and clamped by GetItemList.
        /// </summary>
        private string NowPage;
        private string ItemID;

        protected void Page_Load(object sender, EventArgs e)
        {
            init();
        }
        //初始化
        private int init()
        {
            GetID();
            // The list is queried and rendered only on the initial request, not on postbacks.
            if (!this.Page.IsPostBack)
            {
                conn = new SqlConnection(DB.ConnectionString);//从配置文件中读取连接数据库的字符串
                conn.Open();

                Lit_ItemList.Text = GetItemList();

                conn.Close();
                conn.Dispose();
            }
            return 0;
        }
        //获取ID
        private int GetID()
        {
            NowPage = Request.QueryString["NowPage"];
            // A missing or non-integer page falls back to 1.
            if (!TextSet.IsInteger(NowPage))
            {
                NowPage = "1";
            }
            return 0;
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
            // The count is rounded up to whole pages of ten, so 11 rows give 2 pages and 0 rows
            // give 0, which is then raised to 1.
            if (ItemCount % 10 == 0)
                ItemCount = ItemCount / 10;
            else
                ItemCount = ItemCount / 10 + 1;
            if (ItemCount == 0)
                ItemCount = 1;
            if (int.Parse(NowPage) < 1)
                NowPage = "1";
            // A page past the end becomes the last page, for example 5 with 2 pages becomes "2".
            if (int.Parse(NowPage) > ItemCount)
                NowPage = ItemCount.ToString();

            sdr = PageSet.GetPageDataReader(10, Convert.ToInt32(NowPage), "xn_Collect.id as ItemID, xn_Collect.ItemName, xn_Sort.Caption, xn_Collect.IsOK, xn_Collect.UpdateTime", "[xn_Collect],[xn_Sort]", "xn_Collect.UpdateTime", false, "xn_Sort.id=xn_Collect.SortID", ref comm);
            for (i = 0; i < 10; i++)
            {
                if (!sdr.Read())
                    break;
                String ItemID = sdr["ItemID"].ToString();
                String ItemName = HttpUtility.HtmlEncode(sdr["ItemName"].ToString());
                // JavaScript escaping and then HTML escaping let the name sit inside the confirm()
                // text of the onclick attribute.
                String ItemNameJs = HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(sdr["ItemName"].ToString()));
                String SortName = HttpUtility.HtmlEncode(sdr["Caption"].ToString());
                String IsOK = sdr["IsOK"].ToString();
                string UpdateTime = sdr["UpdateTime"].ToString();
                if (IsColor)
                {
                    ItemList = ItemList + "<tr class=\"odd\">";
                }
                else
                {
                    ItemList = ItemList + "<tr>";
                }
                IsColor = !IsColor;
                ItemList = ItemList + "<td>" + ItemID + "</td>";
                ItemList = ItemList + "<td>" + ItemName + "</td>";
                ItemList = ItemList + "<td>";
                // After confirmation the browser goes to collect_begin.aspx with this row's id.
                ItemList = ItemList + "<a onclick=\"if(window.confirm('开始采集项目[" + ItemNameJs + "]么？')){window.location.href='collect_begin.aspx?ItemID=" + ItemID + "'};\" class=\"an\">采集</a>";
                ItemList = ItemList + "</td>";
                ItemList = ItemList + "<td>" + SortName + "</td>";
                ItemList = ItemList + "<td>" + UpdateTime + "</td>";
                ItemList = ItemList + "</tr>";
            }
            sdr.Close();
            sdr.Dispose();
            comm.Dispose();

            ItemList = ItemList + "<tr><td colspan=\"5\" class=\"pagination\">";

            PageSet page = new PageSet();
            // The page links reuse this page with ItemID=0 and the page number appended.
            ItemList = ItemList + page.GetPagination(10, ItemCount, Convert.ToInt32(NowPage), "个", "collect_readylist.aspx?ItemID=0&amp;NowPage=");

            ItemList = ItemList + "</td></tr>";

            return ItemList;
        }
    }
}
