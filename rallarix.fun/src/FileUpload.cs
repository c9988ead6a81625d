namespace rallarix.fun
{
    using System;
    using System.IO;

    public class FileUpload
    {
        public static string GetUploadFileURL(ref System.Web.UI.WebControls.FileUpload ctl, string allowedExts, string targetUrl)
        {
            // Saves the posted file as exactly targetUrl (the folder must exist) when its extension
            // is in allowedExts ("gif" or "gif|png"); returns a message to show the user.
            if ((ctl == null) || !ctl.HasFile)
            {
                return "请先选择要上传的文件!";
            }
            string ext = FileSet.GetFileExt(ctl.FileName).ToLower();
            if ((ext == "") || (Array.IndexOf(allowedExts.ToLower().Split('|'), ext) < 0))
            {
                return "只能上传以下类型的文件: " + allowedExts;
            }
            try
            {
                ctl.SaveAs(FileSet.GetMapPath(targetUrl));
            }
            catch
            {
                return "上传失败!";
            }
            return "上传成功!";
        }

        public static string GetUploadFileURLAutoFileName(ref System.Web.UI.WebControls.FileUpload ctl, string allowedExts, string folderUrl)
        {
            // Saves the posted file into folderUrl as yyyyMMddHHmmss + 6 random chars + its
            // extension and returns that URL; "" when there is no file, the extension is not in
            // allowedExts ("gif|png|jpg") or saving fails.
            if ((ctl == null) || !ctl.HasFile)
            {
                return "";
            }
            string ext = FileSet.GetFileExt(ctl.FileName).ToLower();
            if ((ext == "") || (Array.IndexOf(allowedExts.ToLower().Split('|'), ext) < 0))
            {
                return "";
            }
            string url = folderUrl.TrimEnd('/') + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + Rand.IntAndChar(6) + "." + ext;
            try
            {
                FileSet.CreateDirectory(folderUrl);
                ctl.SaveAs(FileSet.GetMapPath(url));
            }
            catch
            {
                return "";
            }
            return url;
        }
    }
}
