/*
 * On the first request, opens a connection from the configured connection string, hands it to
 * SortSet.SetSortSelect to fill ddl_SortID with SortID "0" passed in, then closes and disposes it;
 * postbacks skip all database work.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace WebUI.xn.create
{
    public class create_read : System.Web.UI.Page
    {
        private SqlConnection conn;
        private string ConnectionString;
        private string SortID = "0";//栏目ID  

        protected HtmlForm form1;
        protected Label lab_PageTitle;
        protected Label Label4;
        protected DropDownList ddl_SortID;

        protected void Page_Load(object sender, EventArgs e)
        {

            init();
        }

        int init()
        {
            ConnectionString = CMS.Config.DB.ConnectionString;


            if (!this.Page.IsPostBack)
            {

                conn = new SqlConnection(ConnectionString);
                conn.Open();

                // The connection is opened just before this call and closed right after, so
                // SetSortSelect gets it already open and never owns its lifetime.
                CMS.Business.comm.SortSet.SetSortSelect(ref ddl_SortID, SortID, ref conn);

                conn.Close();
                conn.Dispose();
            }


            // The result is always 0 and Page_Load discards it.
            return 0;
        }
    }
}
