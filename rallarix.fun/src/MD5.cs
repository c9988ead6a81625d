/*
 * Hashes a string with MD5 and writes the 16-byte digest as hexadecimal, two characters per byte.
 */
namespace rallarix.fun
{
    using System.Text;

    public class MD5
    {
        public static string GetMD5(string s)
        {
            // Upper-case hex MD5 of the UTF-8 bytes.
            byte[] hash;
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // X2 keeps leading zeros: byte 10 gives 0A, so the result is 32 characters.
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
