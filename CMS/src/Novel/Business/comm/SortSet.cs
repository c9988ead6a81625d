/*
 * Fills a ListBox with every xs_Sort category, ordered by id, on a connection the caller has
 * already opened and must close. The item whose id equals SortID is preselected. GetSelectedSortID
 * then reads back the ids of all selected items in list order.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace Novel.Business.comm
{
    /// <summary>
    /// 小说栏目（表xs_Sort，采集时按小说类别名称添加）
    /// </summary>
    public class SortSet
    {
        /// <summary>
        /// 用全部小说栏目填充ListBox，SortID对应的项选中；使用调用者已打开的连接
        /// </summary>
        public static int SetSortSelect(ref ListBox lb_SortID, string SortID, ref SqlConnection conn)
        {
            lb_SortID.Items.Clear();
            SqlCommand comm = new SqlCommand("select id, Caption from [xs_Sort] order by id", conn);
            SqlDataReader dr = comm.ExecuteReader();
            while (dr.Read())
            {
                ListItem item = new ListItem(dr["Caption"].ToString(), dr["id"].ToString());
                // This is an exact string match, so a null or unmatched SortID leaves nothing
                // selected.
                item.Selected = (item.Value == SortID);
                lb_SortID.Items.Add(item);
            }
            dr.Close();
            dr.Dispose();
            comm.Dispose();
            return 0;
        }

        /// <summary>
        /// ListBox中选中的栏目ID
        /// </summary>
        public static List<string> GetSelectedSortID(ref ListBox lb_SortID)
        {
            // The list is empty when no item is selected.
            List<string> SortIDs = new List<string>();
            foreach (ListItem item in lb_SortID.Items)
            {
                if (item.Selected)
                {
                    SortIDs.Add(item.Value);
                }
            }
            return SortIDs;
        }
    }
}
