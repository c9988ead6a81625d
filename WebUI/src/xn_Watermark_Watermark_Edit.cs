/*
 * Lets a signed-in user view and change the image watermark settings. Page_Load resolves the
 * watermark image URL on every request and, on the first load only, fills the form from
 * CMS.Config.Img. The save handler checks the three numeric fields, resets out-of-range values and
 * writes all five settings through XmlSet.appSettingsEdit. The upload handler stores a GIF at the
 * resolved path and previews the chosen local file. The string fields carry values between methods
 * within one request, so WatermarkPath must be set in Page_Load before either button handler reads
 * it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using rallarix.fun;
using CMS.Business.comm;

public class xn_Watermark_Watermark_Edit : System.Web.UI.Page
{
    /// <summary>
    /// Scratch values for one request; ASP.NET builds a new page instance per request, so none of
    /// these survive a postback.
    /// </summary>
    string WatermarkPath, WatermarkStatus, WatermarkTransparency, WatermarkText, WatermarkTextSize, WatermarkType;

    protected HtmlForm form1;
    protected Label lab_PageTitle;
    protected Label Label10;
    protected Literal lit_Img;
    protected Label Label6;
    protected System.Web.UI.WebControls.FileUpload ful_Pic;
    protected Button but_UpPic;
    protected Label Label9;
    protected TextBox txt_wz;
    protected Label Label11;
    protected TextBox txt_tmd;
    protected Label Label13;
    protected TextBox txt_SYWZ;
    protected Label Label12;
    protected TextBox txt_WZDX;
    protected Label Label14;
    protected RadioButton rad_Type0;
    protected RadioButton rad_Type1;
    protected RadioButton rad_Type2;
    protected Button but_Save;

    protected void Page_Load(object sender, EventArgs e)
    {
        // An ID of "0" sends the visitor to the login page, and Response.Redirect with one
        // argument ends the request there.
        if (CMS.Business.comm.UserID.GetUserID() == "0")
        {
            Response.Redirect("../login.aspx");
        }

        // Set outside the postback check because but_UpPic_Click, which runs after Page_Load,
        // needs the resolved path.
        WatermarkPath = this.ResolveUrl(CMS.Config.Img.WatermarkPathXD);
        if (!this.Page.IsPostBack)
        {
            // Checks the physical file behind the URL; when it is missing, a text message takes
            // the place of the preview image.
            if (System.IO.File.Exists(FileSet.GetMapPath(WatermarkPath)))
            {
                lit_Img.Text = "<img id=\"waterimg\" src=\"" + WatermarkPath + "\" alt=\"\" border=\"1\" />";
            }
            else
            {
                lit_Img.Text = "暂无水印图片";
            }
            txt_wz.Text = CMS.Config.Img.WatermarkStatus.ToString();
            txt_tmd.Text = CMS.Config.Img.WatermarkTransparency.ToString();
            txt_SYWZ.Text = CMS.Config.Img.WatermarkText;
            txt_WZDX.Text = CMS.Config.Img.WatermarkTextSize.ToString();
            // A stored type other than 0, 1 or 2 leaves all three radio buttons unchecked.
            switch (CMS.Config.Img.WatermarkType)
            {
                case 0:
                    rad_Type0.Checked = true;
                    break;
                case 1:
                    rad_Type1.Checked = true;
                    break;
                case 2:
                    rad_Type2.Checked = true;
                    break;
                default:
                    break;
            }
        }
    }
    protected void but_Save_Click(object sender, EventArgs e)
    {
        WatermarkStatus = txt_wz.Text.Trim();
        WatermarkTransparency = txt_tmd.Text.Trim();
        WatermarkText = txt_SYWZ.Text.Trim();
        WatermarkTextSize = txt_WZDX.Text.Trim();
        // Each numeric field follows one rule: a non-integer stops the whole save with an alert
        // naming the range, while an integer outside the range is replaced by a fixed value and
        // written back to its box. For example, a position of 12 becomes 9 and is saved.
        if (TextSet.IsInteger(WatermarkStatus))
        {
            if (Convert.ToInt32(WatermarkStatus) > 9 || Convert.ToInt32(WatermarkStatus) < 1)
            {
                WatermarkStatus = "9";
                txt_wz.Text = WatermarkStatus;
            }
        }
        else
        {
            Info.Alert("水印位置(1-9)", this.Page);
            return;
        }
        if (TextSet.IsInteger(WatermarkTransparency))
        {
            // Transparency outside 1 to 10, such as 0, becomes 10.
            if (Convert.ToInt32(WatermarkTransparency) > 10 || Convert.ToInt32(WatermarkTransparency) < 1)
            {
                WatermarkTransparency = "10";
                txt_tmd.Text = WatermarkTransparency;
            }
        }
        else
        {
            Info.Alert("水印透明度(1-10)", this.Page);
            return;
        }
        if (TextSet.IsInteger(WatermarkTextSize))
        {
            // A size outside 6 to 50 is reset to 12, not to the nearest bound, so 60 becomes 12.
            if (Convert.ToInt32(WatermarkTextSize) > 50 || Convert.ToInt32(WatermarkTextSize) < 6)
            {
                WatermarkTextSize = "12";
                txt_WZDX.Text = WatermarkTextSize;
            }
        }
        else
        {
            Info.Alert("水印文字字体大小(6-50)", this.Page);
            return;
        }
        // Whenever neither of the first two buttons is checked, type 2 is stored.
        if (rad_Type0.Checked)
        {
            WatermarkType = "0";
        }
        else
        {
            if (rad_Type1.Checked)
            {
                WatermarkType = "1";
            }
            else
            {
                WatermarkType = "2";
            }
        }
        // Reached only after all three checks pass; the watermark text is saved trimmed but
        // otherwise as typed, empty included.
        XmlSet.appSettingsEdit("xn_WatermarkStatus", WatermarkStatus);
        XmlSet.appSettingsEdit("xn_WatermarkTransparency", WatermarkTransparency);
        XmlSet.appSettingsEdit("xn_WatermarkText", WatermarkText);
        XmlSet.appSettingsEdit("xn_WatermarkTextSize", WatermarkTextSize);
        XmlSet.appSettingsEdit("xn_WatermarkType", WatermarkType);
    }
    protected void but_UpPic_Click(object sender, EventArgs e)
    {
        // Creates the folder of the target path so the upload has somewhere to be written.
        FileSet.CreateDirectory(FileSet.GetFilePath(WatermarkPath));
        // The returned message is shown to the user unchanged.
        string info = rallarix.fun.FileUpload.GetUploadFileURL(ref ful_Pic, "gif", WatermarkPath);
        Info.Alert(info, this.Page);

        // The preview points at the file on the uploader's own machine, built from the posted file
        // name with each colon replaced by a pipe.
        lit_Img.Text = "<img id=\"waterimg\" src=\"file:///" + ful_Pic.PostedFile.FileName.Replace(":", "|") + "\" alt=\"\" border=\"1\" />";
    }
}
