/*
 * Makes a numeric check code image. DrawImage picks random digits and stores them in the session
 * under the given key for a later comparison. It then draws them over noise on a PNG and sends
 * that image as the whole response.
 */
namespace rallarix.fun
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Web;

    public class CheckCode
    {
        /// <summary>
        /// One Random is shared by all requests; each use is locked because Random is not safe to
        /// use from several threads at once.
        /// </summary>
        static readonly Random random = new Random();

        public static void DrawImage(int length, string sessionKey)
        {
            // Digits only: the checks compare the typed code exactly.
            string code = "";
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    code += random.Next(10).ToString();
                }
            }
            HttpContext context = HttpContext.Current;
            context.Session[sessionKey] = code;

            // Each digit takes 14 pixels, plus a 12-pixel margin; a 4-digit code gives a 68 by 24
            // image.
            using (Bitmap bmp = new Bitmap(length * 14 + 12, 24))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 13, FontStyle.Bold))
            {
                g.Clear(Color.White);
                lock (random)
                {
                    // Noise lines under the text, the digits at jittered heights, then dots.
                    for (int i = 0; i < 6; i++)
                    {
                        g.DrawLine(Pens.Silver, random.Next(bmp.Width), random.Next(bmp.Height), random.Next(bmp.Width), random.Next(bmp.Height));
                    }
                    for (int i = 0; i < code.Length; i++)
                    {
                        // Digit i is drawn at x = 4 + 14i, with a random top offset of 0 to 3
                        // pixels.
                        g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 4 + i * 14, random.Next(0, 4));
                    }
                    for (int i = 0; i < 60; i++)
                    {
                        bmp.SetPixel(random.Next(bmp.Width), random.Next(bmp.Height), Color.Gray);
                    }
                }
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                // Clearing earlier content and turning off caching make each request return only a
                // fresh image.
                context.Response.ClearContent();
                context.Response.ContentType = "image/png";
                context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                context.Response.BinaryWrite(ms.ToArray());
            }
        }
    }
}
