/*
 * Splits text into tokens in one pass. Each run of non-Chinese letters and digits becomes one
 * lowercased token, so letters and digits next to each other join, as in "ab12". Each Chinese
 * character is a token by itself, and any other character only ends the current run.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Bussiness
{
    /// <summary>
    /// 中英文分词器：英文按单词（转小写），数字按连续数字，中文按单字，标点和空白忽略
    /// </summary>
    public class ChineseEnglishTokenizer
    {
        /// <summary>
        /// 分词
        /// </summary>
        public List<string> Segment(string text)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            foreach (char c in text)
            {
                // U+4E00 to U+9FFF is the CJK Unified Ideographs block. These characters also pass
                // IsLetterOrDigit, so this flag keeps them out of the run.
                bool chinese = c >= '\u4e00' && c <= '\u9fff';
                if (char.IsLetterOrDigit(c) && !chinese)
                {
                    word.Append(char.ToLowerInvariant(c));
                    continue;
                }
                // A Chinese character or separator closes the pending run first; e.g. "Hi你好!"
                // yields "hi", "你", "好".
                if (word.Length > 0)
                {
                    words.Add(word.ToString());
                    word.Clear();
                }
                if (chinese)
                {
                    words.Add(c.ToString());
                }
            }
            if (word.Length > 0)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
