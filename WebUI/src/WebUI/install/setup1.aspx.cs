/*
 * Runs the first step of the install wizard: it shows a form with a check box, and the Next button
 * works only after the box is ticked. A tick records step "1" in setp.ini and moves on to
 * setup2.aspx. A visitor whose setp.ini already holds "4" is sent to the site root instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using rallarix.fun;

namespace WebUI.install
{
    public class setup1 : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lab_Title;
        protected Label lab_softname;
        protected TextBox txt_NR;
        protected CheckBox chk_OK;
        protected Button but_Next;

        protected void Page_Load(object sender, EventArgs e)
        {
            // setp.ini is read as gb2312 text and holds the wizard step reached so far; only the
            // exact string "4" triggers the redirect.
            string setpvalue = FileSet.GetTextFile("setp.ini", "gb2312");
            if (setpvalue == "4")
            {
                Response.Redirect("~/");
            }
        }

        protected void but_Next_Click(object sender, EventArgs e)
        {
            // The box is checked again on the server, so the step file is written only when it is
            // ticked; otherwise the click does nothing.
            if (chk_OK.Checked == true)
            {
                FileSet.WriteTextFile("setp.ini", "1", "gb2312");
                Response.Redirect("setup2.aspx");
            }
        }
        /// <summary>
        /// With AutoPostBack on the check box, this handler keeps the Next button's enabled state
        /// in step with the tick.
        /// </summary>
        protected void chk_OK_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_OK.Checked == true)
            {
                but_Next.Enabled = true;
            }
            else
            {
                but_Next.Enabled = false;
            }
        }
    }
}
