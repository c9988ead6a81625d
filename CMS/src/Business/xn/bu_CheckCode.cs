/*
 * Passes l and the configured check-code session key from Config.Img to CheckCode.DrawImage.
 */
using rallarix.fun;

namespace CMS.Business.xn
{
    public class bu_CheckCode
    {
        public static void Draw(int l)
        {
            CheckCode.DrawImage(l, Config.Img.CheckCodeSessionKey);
        }
    }
}
