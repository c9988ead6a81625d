/*
 * Edits thumbnail settings. On first load it fills the width and height boxes and checks the radio
 * button that matches the CMS.Config.Img values. Save checks that both sizes are integers in
 * 10..300 before writing width, height and mode to appSettings. A user ID of "0" is treated as not
 * logged in and is redirected to the login page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CMS.Business.comm;
using rallarix.fun;

namespace WebUI.xn.Watermark
{
    public partial class Thumbnail_Edit : System.Web.UI.Page
    {
        private string _ThumbnailWidth;
        private string _ThumbnailHeight;
        private string _ThumbnailMode;



        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with only a URL ends the response, so nothing below runs for a
            // user ID of "0".
            if (UserID.GetUserID() == "0")
            {
                Response.Redirect("../login.aspx");
            }

            // Filled only on first load, so values typed before a Save postback are not
            // overwritten by the stored ones.
            if (!this.Page.IsPostBack)
            {
                txt_Width.Text = (CMS.Config.Img.ThumbnailWidth).ToString();
                txt_Height.Text = (CMS.Config.Img.ThumbnailHeight).ToString();
                // A stored mode outside 0..4 matches no case and leaves every radio button
                // unchecked.
                switch (CMS.Config.Img.ThumbnailMode)
                {
                    case 0: rad_Type0.Checked = true; break;
                    case 1: rad_Type1.Checked = true; break;
                    case 2: rad_Type2.Checked = true; break;
                    case 3: rad_Type3.Checked = true; break;
                    case 4: rad_Type4.Checked = true; break;
                        
                }
            }
        }
        protected void but_Save_Click(object sender, EventArgs e)
        {
            _ThumbnailWidth = txt_Width.Text.Trim();
            _ThumbnailHeight = txt_Height.Text.Trim();


            // Width is checked before height, and the first failure alerts and returns, so nothing
            // is saved unless both pass; for example, width 5 stops here with the range alert,
            // while 300 passes.
            if (TextSet.IsInteger(_ThumbnailWidth))
            {
                if (Convert.ToInt32(_ThumbnailWidth) < 10 || Convert.ToInt32(_ThumbnailWidth) > 300)
                {
                    Info.Alert("最大宽度范围(10-300)", this.Page);
                    return; 
                }
            }
            else
            {
                Info.Alert("最大宽度必须是整数", this.Page);
                return; 
            }

            if (TextSet.IsInteger(_ThumbnailHeight))
            {
                if (Convert.ToInt32(_ThumbnailHeight) < 10 ||Convert.ToInt32(_ThumbnailHeight) >300)
                {
                    Info.Alert("最大高度范围(10-300)", this.Page);
                    return; 
                }
            }   
            else
            {
                Info.Alert("最大高度必须是整数", this.Page);
                return; 
            }

            // The final else is a fallback: mode "4" is stored when rad_Type4 is checked and also
            // when no radio button is checked.
            if (rad_Type0.Checked)
            {
                _ThumbnailMode = "0";
            }
            else if (rad_Type1.Checked)
            {
                _ThumbnailMode = "1";
            }
            else if (rad_Type2.Checked)
            {
                _ThumbnailMode = "2";
            }
            else if (rad_Type3.Checked)
            {
                _ThumbnailMode = "3";
            }
            else
            {
                _ThumbnailMode = "4";
            }

        
            // The trimmed text is what gets stored, so the saved width is the same digits the user
            // typed and that passed the integer check.
            XmlSet.appSettingsEdit("xn_ThumbnailWidth", _ThumbnailWidth);
            XmlSet.appSettingsEdit("xn_ThumbnailHeight", _ThumbnailHeight);
            XmlSet.appSettingsEdit("xn_ThumbnailMode", _ThumbnailMode);
        }
    }
}
