namespace rallarix.fun
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Web;

    public class ImageSet
    {
        // Group 2 is the src value of an <img> tag, quoted or not.
        private const string ImgSrcPattern = "<img\\b[^>]*?\\bsrc\\s*=\\s*([\"']?)([^\"'\\s>]+)\\1";

        public static string SaveBeyondImg(string html, string folderUrl)
        {
            // Every http(s) picture is saved into folderUrl (root-relative) as
            // yyyyMMddHHmmss + 6 random chars + its extension, and its src points there. A picture
            // that fails to download keeps its remote src; one address is fetched once.
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            folderUrl = folderUrl.TrimEnd('/');
            FileSet.CreateDirectory(folderUrl);
            Dictionary<string, string> saved = new Dictionary<string, string>();
            return Regex.Replace(html, ImgSrcPattern, delegate(Match m)
            {
                string src = m.Groups[2].Value;
                if (!Regex.IsMatch(src, "^https?://", RegexOptions.IgnoreCase))
                {
                    return m.Value;
                }
                if (!saved.ContainsKey(src))
                {
                    string url = HttpUtility.HtmlDecode(src);
                    string ext = FileSet.GetFileExt(url.Split('?', '#')[0]).ToLower();
                    if (!Regex.IsMatch(ext, "^(jpg|jpeg|gif|png|bmp)$"))
                    {
                        ext = "jpg";
                    }
                    string local = folderUrl + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + Rand.IntAndChar(6) + "." + ext;
                    saved[src] = Remote.SaveRemoteFile(url, FileSet.GetMapPath(local)) ? local : src;
                }
                Group g = m.Groups[2];
                return m.Value.Substring(0, g.Index - m.Index) + saved[src] + m.Value.Substring(g.Index - m.Index + g.Length);
            }, RegexOptions.IgnoreCase);
        }

        public static string GetAllPicUrl(string html)
        {
            // Every <img> src in document order, each once, comma-separated; "" when none.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(html))
            {
                foreach (Match m in Regex.Matches(html, ImgSrcPattern, RegexOptions.IgnoreCase))
                {
                    if (!list.Contains(m.Groups[2].Value))
                    {
                        list.Add(m.Groups[2].Value);
                    }
                }
            }
            return string.Join(",", list.ToArray());
        }

        public static string GetResizeImg(string picUrl, int maxW, int maxH, ref string imgNews)
        {
            // Default mode 3 (cropped to exactly maxW x maxH), the same as xn_ThumbnailMode's default.
            return GetResizeImg(picUrl, maxW, maxH, ref imgNews, 3);
        }

        public static string GetResizeImg(string picUrl, int maxW, int maxH, ref string imgNews, int mode)
        {
            // The thumbnail of /p/a.jpg is /p/a_s.jpg. Returns its URL and sets imgNews "1"; on
            // failure (remote or missing picture, bad image) returns "" and sets imgNews "0".
            imgNews = "0";
            if (string.IsNullOrEmpty(picUrl) || (picUrl.IndexOf("://") >= 0))
            {
                return "";
            }
            string ext = FileSet.GetFileExt(picUrl);
            string thumbUrl = (ext == "") ? picUrl + "_s" : picUrl.Substring(0, picUrl.Length - ext.Length - 1) + "_s." + ext;
            string src = FileSet.GetMapPath(picUrl);
            if ((src == "") || !File.Exists(src) || !MakeThumbnail(src, FileSet.GetMapPath(thumbUrl), maxW, maxH, mode))
            {
                return "";
            }
            imgNews = "1";
            return thumbUrl;
        }

        public static string GetImageUrlFromThumbnail(string thumbUrl)
        {
            // Inverse of GetResizeImg's naming: /p/a_s.jpg gives /p/a.jpg; other names are returned as
            // they are.
            if (string.IsNullOrEmpty(thumbUrl))
            {
                return "";
            }
            string ext = FileSet.GetFileExt(thumbUrl);
            string name = (ext == "") ? thumbUrl : thumbUrl.Substring(0, thumbUrl.Length - ext.Length - 1);
            if (!name.EndsWith("_s"))
            {
                return thumbUrl;
            }
            return name.Substring(0, name.Length - 2) + ((ext == "") ? "" : "." + ext);
        }

        public static bool MakeThumbnail(string srcPath, string dstPath, int w, int h, int mode)
        {
            return MakeThumbnail(srcPath, dstPath, w, h, mode, true);
        }

        public static bool MakeThumbnail(string srcPath, string dstPath, int w, int h, int mode, bool enlarge)
        {
            // Physical paths; src and dst may be the same file. Modes, as xn_ThumbnailMode:
            // 0 stretched to w x h; 1 width w, height in proportion; 2 height h, width in
            // proportion; 3 cut from the centre to w x h's shape, then w x h; 4 (and any other)
            // in proportion to fit inside w x h. With enlarge false a picture that already fits
            // inside w x h is kept at its own size. False on any failure.
            try
            {
                using (Image img = Image.FromStream(new MemoryStream(File.ReadAllBytes(srcPath))))
                {
                    int iw = img.Width, ih = img.Height;
                    int tw = w, th = h, sx = 0, sy = 0, sw = iw, sh = ih;
                    if ((w < 1) || (h < 1))
                    {
                        return false;
                    }
                    if (!enlarge && (iw <= w) && (ih <= h))
                    {
                        tw = iw;
                        th = ih;
                    }
                    else if (mode == 1)
                    {
                        th = Math.Max(1, ih * w / iw);
                    }
                    else if (mode == 2)
                    {
                        tw = Math.Max(1, iw * h / ih);
                    }
                    else if (mode == 3)
                    {
                        if ((long) iw * h > (long) ih * w)
                        {
                            sw = (int) ((long) ih * w / h);
                            sx = (iw - sw) / 2;
                        }
                        else
                        {
                            sh = (int) ((long) iw * h / w);
                            sy = (ih - sh) / 2;
                        }
                    }
                    else if (mode != 0)
                    {
                        double scale = Math.Min((double) w / iw, (double) h / ih);
                        tw = Math.Max(1, (int) Math.Round(iw * scale));
                        th = Math.Max(1, (int) Math.Round(ih * scale));
                    }
                    if ((srcPath == dstPath) && (tw == iw) && (th == ih) && (sw == iw) && (sh == ih))
                    {
                        // Nothing to change: the file is not saved again.
                        return true;
                    }
                    using (Bitmap bmp = new Bitmap(tw, th))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            g.SmoothingMode = SmoothingMode.HighQuality;
                            g.Clear(Color.White);
                            g.DrawImage(img, new Rectangle(0, 0, tw, th), sx, sy, sw, sh, GraphicsUnit.Pixel);
                        }
                        SaveImage(bmp, dstPath, 90);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool AddImageSignPic(string imgPath, string signPath, int position, int transparency, int quality)
        {
            // Stamps the sign picture onto imgPath (both physical) in place. position 1-9 is a 3x3
            // grid read like text (1 top left, 5 centre, 9 bottom right, others 9); transparency
            // 1-10 is the opacity in tenths (10 opaque); quality is the JPEG quality. A sign larger
            // than the picture is not stamped. False on any failure.
            try
            {
                using (Image img = Image.FromStream(new MemoryStream(File.ReadAllBytes(imgPath))))
                using (Image sign = Image.FromStream(new MemoryStream(File.ReadAllBytes(signPath))))
                using (Bitmap bmp = new Bitmap(img))
                {
                    if ((sign.Width > img.Width) || (sign.Height > img.Height))
                    {
                        return false;
                    }
                    if ((position < 1) || (position > 9))
                    {
                        position = 9;
                    }
                    int x = ((position - 1) % 3) * (img.Width - sign.Width) / 2;
                    int y = ((position - 1) / 3) * (img.Height - sign.Height) / 2;
                    ColorMatrix matrix = new ColorMatrix();
                    matrix.Matrix33 = Math.Max(1, Math.Min(10, transparency)) / 10f;
                    using (ImageAttributes attributes = new ImageAttributes())
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        attributes.SetColorMatrix(matrix);
                        g.DrawImage(sign, new Rectangle(x, y, sign.Width, sign.Height), 0, 0, sign.Width, sign.Height, GraphicsUnit.Pixel, attributes);
                    }
                    SaveImage(bmp, imgPath, quality);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool AddImageSignText(string imgPath, string text, float fontSize)
        {
            // Writes text (white with a dark shadow) at the bottom right of imgPath (physical) in
            // place. False when there is no text or on any failure.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            try
            {
                using (Image img = Image.FromStream(new MemoryStream(File.ReadAllBytes(imgPath))))
                using (Bitmap bmp = new Bitmap(img))
                using (Font font = new Font(FontFamily.GenericSansSerif, (fontSize > 0) ? fontSize : 12, GraphicsUnit.Pixel))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        SizeF size = g.MeasureString(text, font);
                        float x = Math.Max(0, bmp.Width - size.Width - 5);
                        float y = Math.Max(0, bmp.Height - size.Height - 5);
                        g.DrawString(text, font, Brushes.Black, x + 1, y + 1);
                        g.DrawString(text, font, Brushes.White, x, y);
                    }
                    SaveImage(bmp, imgPath, 100);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static void SaveImage(Image img, string path, int quality)
        {
            // The format follows the extension (JPEG, with the given quality, when unknown).
            string ext = FileSet.GetFileExt(path.Replace('\\', '/')).ToLower();
            if (ext == "gif")
            {
                img.Save(path, ImageFormat.Gif);
            }
            else if (ext == "png")
            {
                img.Save(path, ImageFormat.Png);
            }
            else if (ext == "bmp")
            {
                img.Save(path, ImageFormat.Bmp);
            }
            else
            {
                foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                {
                    if (codec.FormatID == ImageFormat.Jpeg.Guid)
                    {
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long) Math.Max(1, Math.Min(100, quality)));
                        img.Save(path, codec, parameters);
                        return;
                    }
                }
                img.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}
