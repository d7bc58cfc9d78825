/*
 * Splits mixed Chinese and English text into trimmed sentences by scanning it one character at a
 * time. A sentence ends at a run of . 。 ? ？ ! or ！ marks, unless the mark sits inside quotes, ends
 * a listed abbreviation, or is a decimal point between digits. Any text after the last end mark
 * becomes a final sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bussiness
{
    public class SentenceSplitter
    {
        /// <summary>
        /// 分句方法（支持中英文混合）
        /// </summary>
        public static List<string> SplitSentences(string text)
        {
            List<string> sentences = new List<string>();
            if (string.IsNullOrWhiteSpace(text))
                return sentences;

            // 分割后的句子临时存储
            var currentSentence = new StringBuilder();
            bool inQuote = false;
            char lastChar = '\0';

            for (int i = 0; i < text.Length; i++)
            {
                char currentChar = text[i];
                currentSentence.Append(currentChar);

                // 处理引号（成对处理；词中的撇号如 don't 不是引号）
                if (currentChar == '"' || currentChar == '“' || currentChar == '”' || (currentChar == '\'' && !(i > 0 && i + 1 < text.Length && char.IsLetter(text[i - 1]) && char.IsLetter(text[i + 1]))))
                {
                    // One toggle serves every quote kind, so “ and ” or mismatched quotes simply
                    // flip the state. An unclosed quote suppresses all splitting to the end of the
                    // text.
                    inQuote = !inQuote;
                }

                // 不在引号内才分割
                if (!inQuote)
                {
                    // 检查句子结束符
                    if (IsSentenceEnd(currentChar))
                    {
                        // 跳过连续的句子结束符（如"。。。"或"!?"）
                        if (i + 1 < text.Length && IsSentenceEnd(text[i + 1]))
                            continue;

                        // 检查是否是缩写（如"Mr.", "Dr.", "etc."）
                        if (IsAbbreviation(lastChar, currentChar, i, text))
                            continue;

                        // 检查是否是数字小数点（如"3.14"）
                        if (IsNumeric(lastChar, i, text))
                            continue;

                        // 分割句子
                        sentences.Add(currentSentence.ToString().Trim());
                        // Reached only for the last mark of a run, e.g. 'Really?!' splits after
                        // '!' with both marks kept. When a check above skips the split, its
                        // continue also skips the lastChar update, so lastChar still holds the
                        // character before the mark.
                        currentSentence.Clear();
                    }

                    // 记录上一个字符（用于缩写/数字判断）
                    lastChar = currentChar;
                }
            }

            // 添加最后一段
            if (currentSentence.Length > 0)
            {
                // The remainder without a closing mark still becomes a sentence.
                sentences.Add(currentSentence.ToString().Trim());
            }

            return sentences;
        }

        private static bool IsSentenceEnd(char c)
        {
            // Both half-width and full-width end marks are accepted.
            return c == '.' || c == '。' || c == '?' || c == '？' || c == '!' || c == '！';
        }

        private static bool IsAbbreviation(char prevChar, char currentChar, int index, string text)
        {
            // 简化的英文缩写检测
            try
            {
                // Entries are matched case-insensitively, so 'MR.' and 'mr.' count too.
                string[] abbreviations = { "Mr", "Mrs", "Dr", "Prof", "etc", "e.g", "i.e" };
                if (currentChar == '.' || currentChar == '。')
                {
                    // 检查前一个词是否是缩写（含点的缩写如 e.g. 在其中间的点上也算）
                    int wordStart = index - 1;
                    // Walks back to the previous whitespace, so the word is everything between it
                    // and the mark, earlier dots included, e.g. 'e.g' at the second dot of 'e.g.'.
                    while (wordStart >= 0 && !char.IsWhiteSpace(text[wordStart]))
                    {
                        wordStart--;
                    }
                    string word = text.Substring(wordStart + 1, index - wordStart - 1);
                    foreach (var abbr in abbreviations)
                    {
                        // Rejoins the word with the rest of the text and checks that it starts
                        // with the abbreviation plus this mark. For example, 'Mr' + '. Smith'
                        // starts with 'Mr.'. At the first dot of 'e.g.', 'e' + '.g. ...' starts
                        // with 'e.g.', so both dots are skipped. A sentence ending in one of these
                        // words is not split there.
                        if (word.Length <= abbr.Length && (word + text.Substring(index)).StartsWith(abbr + currentChar, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                }
            }
            catch
            {

            }
            return false;
        }

        // 检查数字小数点（如 3.14）
        private static bool IsNumeric(char prevChar, int index, string text)
        {
            // Both neighbours must be digits, as in '3.14'. A '3.' at the end of a sentence still
            // splits.
            if (char.IsDigit(prevChar))
            {
                if (index + 1 < text.Length && char.IsDigit(text[index + 1]))
                    return true;
            }
            return false;
        }
    }
}
