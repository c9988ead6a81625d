/*
 * Helpers for Web Forms pages that either redirect to a message page or queue a one-time script.
 * GoToInfoPage carries a title and text to comm_info.aspx in the query string. Alert, Confirm and
 * RunJavascript wrap text in a script tag and register it as a startup script under a fixed key
 * per method, so on one page only the first call of each method is emitted.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CMS.Business.comm
{
	public class Info
	{
		//信息页面跳转
		public static void GoToInfoPage(string info_Title, string info_Content)
		{
			//处理信息

			info_Title = System.Web.HttpUtility.UrlEncode(info_Title);
			// URL-encoding keeps characters such as & or = in the text from splitting the query
			// string.
			info_Content = System.Web.HttpUtility.UrlEncode(info_Content);
			string strUrl = "~/xn/comm_info.aspx?t=" + info_Title + "&c=" + info_Content;
            System.Web.HttpContext.Current.Response.Redirect(strUrl);
		}
        public static void Alert(string message, Page page)
        {
            // Escaping keeps quotes and line breaks in the message inside the double-quoted
            // JavaScript literal.
            message = HttpUtility.JavaScriptStringEncode(message);
            string strs = "<script type=\"text/javascript\">alert(\"" + message + "\");</script>";
            if (!page.ClientScript.IsStartupScriptRegistered(page.GetType(), "alert"))
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), "alert", strs);
            }
        }
        public static void Confirm(string message, Page page)
        {
            message = HttpUtility.JavaScriptStringEncode(message);
            string strs = "<script type=\"text/javascript\">confirm(\"" + message + "\");</script>";
            if (!page.ClientScript.IsStartupScriptRegistered(page.GetType(), "onfirm"))
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), "onfirm", strs);
            }
        }
        public static void RunJavascript(string code, Page page)
        {
            // The code is inserted as given, with no encoding, so it must already be valid script.
            string strs = "<script type=\"text/javascript\">" + code + "</script>";
            if (!page.ClientScript.IsStartupScriptRegistered(page.GetType(), "js"))
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), "js", strs);
            }

        }
	}
}
