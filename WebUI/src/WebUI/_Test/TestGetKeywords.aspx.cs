/*
 * Lets someone try keyword extraction by hand: Button1 passes TextBox1's text and
 * Web.WebKeywordsArr to TextSet.GetKeywordsFromString and shows the returned string in TextBox2.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using rallarix.fun;
using CMS.Config;


namespace WebUI._Test
{
    public partial class _TestGetKeywords : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            TextBox2.Text = TextSet.GetKeywordsFromString(TextBox1.Text, Web.WebKeywordsArr);
        }
    }
}
