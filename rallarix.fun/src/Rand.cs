namespace rallarix.fun
{
    using System;
    using System.Text;

    public class Rand
    {
        const string Chars = "0123456789abcdefghijklmnopqrstuvwxyz";
        // One shared generator, so quick calls do not repeat a seed.
        static readonly Random random = new Random();

        public static string IntAndChar(int n)
        {
            // n random characters from [0-9a-z].
            StringBuilder sb = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < n; i++)
                {
                    sb.Append(Chars[random.Next(Chars.Length)]);
                }
            }
            return sb.ToString();
        }
    }
}
