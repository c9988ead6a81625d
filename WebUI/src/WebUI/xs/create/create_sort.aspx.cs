/*
 * Generates pages for the sort entries chosen in lb_SortID. On the first request init fills the
 * list box through SortSet.SetSortSelect; a click on but_Begin reads the list template file once.
 * It then runs Novel.Business.xs.create.Sort.Do for each selected ID over one shared connection,
 * and lab_OK reports completion.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using rallarix.fun;
using CMS.Business.comm;

namespace WebUI.xs.create
{
    public partial class create_sort : System.Web.UI.Page
    {
        private SqlConnection conn;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The list box is filled only on the first request; on postbacks it keeps its items
            // and selection through view state.
            if (!this.Page.IsPostBack)
            {
                init();
            }
        }

        private int init()
        {
            conn = new SqlConnection(Novel.Config.ConnectionString);
            conn.Open();
            Novel.Business.comm.SortSet.SetSortSelect(ref lb_SortID, "0", ref conn);
            conn.Close();
            conn.Dispose();
            return 0;
        }

        protected void but_Begin_Click(object sender, EventArgs e)
        {
            List<string> SortIDs = Novel.Business.comm.SortSet.GetSelectedSortID(ref lb_SortID);
            // With nothing selected, or with a template that is empty or unreadable, an alert is
            // shown and no connection is opened.
            if (SortIDs.Count == 0)
            {
                Info.Alert("尚未选择栏目", this.Page);
                return;
            }
            string Templet = FileSet.GetTextFile(Novel.Config.TempletSortList, Novel.Config.Charset);
            if (string.IsNullOrEmpty(Templet))
            {
                Info.Alert("读取栏目模板失败", this.Page);
                return;
            }
            conn = new SqlConnection(Novel.Config.ConnectionString);
            conn.Open();
            Novel.Business.xs.create.Sort MySort = new Novel.Business.xs.create.Sort();
            // The same template text and connection are reused for every selected ID; the
            // connection is closed only after the last one.
            for (int i = 0; i < SortIDs.Count; i++)
            {
                MySort.Do(SortIDs[i], Templet, ref conn, this.Page);
            }
            conn.Close();
            conn.Dispose();
            lab_OK.Text = "生成完毕";
        }
    }
}
