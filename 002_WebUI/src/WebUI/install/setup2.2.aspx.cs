using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using rallarix.fun;

namespace WebUI.install
{
    public class setup2 : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lab_Title;
        protected DropDownList ddl_Version;
        protected TextBox txt_DbServer;
        protected Label Label4;
        protected TextBox txt_DbName;
        protected Label Label1;
        protected TextBox txt_DbUser;
        protected Label Label2;
        protected TextBox txt_DbKey;
        protected Label Label3;
        protected Button but_Previous;
        protected Button but_Next;

        protected void Page_Load(object sender, EventArgs e)
        {
            string steps = FileSet.GetTextFile("setp.ini", "gb2312");
            if (steps == "")
            {
                Response.Redirect("setup1.aspx");
                return;
            }
            else if (steps == "4")
            {
                Response.Redirect("~/");
                return;
            }
        }

        protected void but_Next_Click(object sender, EventArgs e)
        {
            string DbName = txt_DbName.Text.Trim();
            string DbUser = txt_DbUser.Text.Trim();
            string DbKey = txt_DbKey.Text.Trim();
            string DbServer = txt_DbServer.Text.Trim();
            string txtValue = "xn_ConnectionString";
            string str = ("server = " + DbServer + "; uid = " + DbUser + "; pwd = " + DbKey + "; database = " + DbName + ";");
            
            XmlSet.appSettingsEdit(txtValue, str);
            FileSet.WriteTextFile("setp.ini", "2", "gb2312");
            Response.Redirect("setup3.aspx");
        }

        protected void but_Previous_Click(object sender, EventArgs e)
        {
            Response.Redirect("setup1.aspx");
        }
    }
}
