/*
 * String formatting helpers: one uppercases the first character, the other breaks text into lines
 * of a fixed width.
 */
using System.Text;

namespace Dornelor
{
    /// <summary>
    /// 字符串助手
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 首字母大写
        /// </summary>
        public static string FirstLetterUpper(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // ToUpper uses the current culture, and the rest of the string is left as it is.
            return str.Substring(0, 1).ToUpper() + str.Substring(1);
        }

        /// <summary>
        /// 每lineLen个字符插入一个换行
        /// </summary>
        public static string AddNewLineEveryNChars(string text, int lineLen)
        {
            // Null or empty text, or a width of 0 or less, returns the input unchanged.
            if (string.IsNullOrEmpty(text) || lineLen <= 0)
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i += lineLen)
            {
                if (i > 0)
                {
                    sb.Append("\r\n");
                }
                // Min keeps the last piece inside the string; e.g. "abcdefg" with lineLen 3 gives
                // "abc\r\ndef\r\ng".
                sb.Append(text.Substring(i, System.Math.Min(lineLen, text.Length - i)));
            }
            return sb.ToString();
        }
    }
}
