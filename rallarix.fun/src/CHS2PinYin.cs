namespace rallarix.fun
{
    using System.Text;

    public class CHS2PinYin
    {
        // Level-1 hanzi of GB2312 (0xB0A1-0xD7F9) are sorted by pinyin. Each entry is the code
        // of the first hanzi whose pinyin starts with the letter below it:
        // 啊 芭 擦 搭 蛾 发 噶 哈 击 喀 垃 妈 拿 哦 啪 期 然 撒 塌 挖 昔 压 匝
        static readonly int[] Starts = {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1 };
        const string Letters = "abcdefghjklmnopqrstwxyz";
        const int Last = 0xD7F9;

        public static string GetPinYinSuoXie(string s)
        {
            // Each level-1 hanzi becomes its pinyin initial; everything else is kept.
            Encoding gb = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                byte[] b = gb.GetBytes(c.ToString());
                int code = (b.Length == 2) ? (b[0] << 8) | b[1] : 0;
                char letter = c;
                for (int i = 0; (i < Starts.Length) && (code <= Last); i++)
                {
                    if (code >= Starts[i])
                    {
                        letter = Letters[i];
                    }
                }
                sb.Append(letter);
            }
            return sb.ToString();
        }
    }
}
