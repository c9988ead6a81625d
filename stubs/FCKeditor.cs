// Stands in for FredCK.FCKeditorV2.FCKeditor (FCKeditor.Net 2.x, no package served): a plain textarea whose text is Value.
namespace FredCK.FCKeditorV2
{
    using System;
    using System.Collections.Specialized;
    using System.Web;
    using System.Web.UI;

    public class FCKeditor : Control, IPostBackDataHandler
    {
        private string value = "";

        public string Value
        {
            // Not kept in view state: the textarea posts it back on every postback.
            get { return value; }
            set { this.value = (value == null) ? "" : value; }
        }

        public string ToolbarSet
        {
            // Kept but not drawn: the textarea has no toolbar.
            set { ViewState["ToolbarSet"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The newline after the tag keeps a leading newline of Value (browsers drop the first one).
            writer.Write("<textarea name=\"" + UniqueID + "\" id=\"" + ClientID + "\" rows=\"20\" cols=\"80\">\r\n" + HttpUtility.HtmlEncode(Value) + "</textarea>");
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // The page calls this on postback because the form holds a field named UniqueID.
            string posted = postCollection[postDataKey];
            if (posted != null)
            {
                Value = posted;
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
