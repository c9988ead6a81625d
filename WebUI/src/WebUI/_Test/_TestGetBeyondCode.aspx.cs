/*
 * Test page that times remote downloads and fetches a page and an image through
 * rallarix.fun.Remote. Button1 and Button2 each time a ten-pass loop with DateTime.Now and write
 * the elapsed ticks to their own text box, so the two numbers can be compared.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebUI._Test
{
    public partial class _TestGetBeyondCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // The ten downloads run one after another to one fixed path, so the tick count covers
            // all of them.
            DateTime da = DateTime.Now;
            for (int i = 0; i < 10; i++)
            {
                rallarix.fun.Remote.SaveRemoteFile("http://www.baidu.com/img/baidu_logo.gif", @"D:\XNCMS\WebUI\g.gif");
            }
            DateTime db = DateTime.Now;
            TimeSpan ts = db.Subtract(da);
            // Ticks are 100-nanosecond units, so 1.5 seconds shows as 15000000.
            TextBox1.Text = ts.Ticks.ToString();
        }
        protected void Button2_Click(object sender, EventArgs e)
        {

            DateTime da = DateTime.Now;
            // The loop is empty, so TextBox2 shows only the cost of the loop and the two clock
            // reads.
            for (int i = 0; i < 10; i++)
            {
            }
            DateTime db = DateTime.Now;
            TimeSpan ts = db.Subtract(da);
            TextBox2.Text = ts.Ticks.ToString();
        }
        protected void Button3_Click(object sender, EventArgs e)
        {
            rallarix.fun.Remote.GetHtmlCode("http://www.meirentang.com/rthh/0952191041.html");
            rallarix.fun.Remote.SaveRemoteFile("http://mrt.meirentang.com/200905/010/1.jpg",
                @"D:\XNCMS\WebUI\z.jpg");
        }
    }
}
