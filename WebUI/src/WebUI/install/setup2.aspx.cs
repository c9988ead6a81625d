/*
 * Second install step. Page_Load reads a progress marker from setp.ini and sends the user back to
 * step one when it is empty, or to the site root when it is "4". The Next button saves a SQL
 * connection string built from the four text boxes under the appSettings key xn_ConnectionString,
 * records progress "2" and moves to step three.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebUI.install
{
    public partial class setup2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string inSetp = rallarix.fun.FileSet.GetTextFile("setp.ini", "gb2312");
            if (inSetp == "")
            {
                Response.Redirect("setup1.aspx");
                return;
            }


            if (inSetp == "4")
            {
                Response.Redirect("~/");
            }
        }



        protected void but_Next_Click(object sender, EventArgs e)
        {
            string DbName = txt_DbName.Text.Trim();
            string DbUser = txt_DbUser.Text.Trim();
            string DbKey = txt_DbKey.Text.Trim();
            string DbServer = txt_DbServer.Text.Trim();


            rallarix.fun.XmlSet.appSettingsEdit("xn_ConnectionString", "server = " + DbServer + "; uid = " + DbUser + "; pwd = " + DbKey + "; database = " + DbName + ";");
            // The marker is written only after the connection string has been saved, so an
            // exception from the first call leaves the recorded progress unchanged.
            rallarix.fun.FileSet.WriteTextFile("setp.ini", "2", "gb2312");
            Response.Redirect("setup3.aspx");
        }
        protected void but_Previous_Click(object sender, EventArgs e)
        {
            Response.Redirect("setup1.aspx");
        }
    }
}
