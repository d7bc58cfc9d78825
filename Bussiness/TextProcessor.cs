/*
 * Turns text and category labels into numeric vectors. Words map to vocabulary columns, texts
 * become normalized word-count vectors, and labels become one-hot vectors that VectorToLabel reads
 * back by taking the largest entry. Build the vocabulary and category list before converting.
 * Vector lengths follow their sizes at call time, so vectors made before they grow are shorter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using MODEL;

namespace Bussiness
{
    public class TextProcessor
    {
        public List<Note> NoteList = new List<Note>();
        Dictionary<string, int> vocabulary = new Dictionary<string, int>();
        List<string> categories = new List<string>();

        /// <summary>
        /// 添加词条
        /// </summary>
        /// <param name="word"></param>
        public void AppendDic(string word)
        {
            // Stores the word exactly as given, without the lowercasing that Tokenize applies to
            // text.
            if (!vocabulary.ContainsKey(word))
            {
                vocabulary[word] = vocabulary.Count;
            }
        }

        /// <summary>
        /// 词汇表建词汇表
        /// </summary>
        /// <param name="texts"></param>
        public void BuildVocabulary(IEnumerable<string> texts)
        {
            // Clears the vocabulary and renumbers from 0, so indices from any earlier vocabulary
            // no longer hold.
            vocabulary.Clear();
            int index = 0;
            foreach (string text in texts)
            {
                string[] words = Tokenize(text);
                foreach (string word in words)
                {
                    if (!vocabulary.ContainsKey(word))
                    {
                        vocabulary[word] = index++;
                    }
                }
            }
        }

        /// <summary>
        /// 词汇表建词汇表
        /// </summary>
        /// <param name="text"></param>
        public void BuildVocabulary(string text)
        {
            string[] words = Tokenize(text);

            foreach (string word in words)
            {
                if (!vocabulary.ContainsKey(word))
                {
                    // Appends to the existing vocabulary, keeping earlier indices stable.
                    vocabulary[word] = vocabulary.Count;
                }
            }
        }


        /// <summary>
        /// 建立类别表
        /// </summary>
        /// <param name="labels"></param>
        public void BuildCategories(IEnumerable<string> labels)
        {
            // Replaces the list. Duplicates and null or empty labels are dropped, and first-seen
            // order sets each label's index.
            categories = labels.Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
        }

        /// <summary>
        /// 建立类别表
        /// </summary>
        /// <param name="label"></param>
        public void BuildCategories(string label)
        {

            // New labels go at the end, so existing indices stay valid.
            if (!categories.Contains(label))
            {
                categories.Add(label);
            }

        }

        /// <summary>
        /// 获得词汇数量
        /// </summary>
        /// <returns></returns>
        public int GetVocabularyCount()
        {
            return vocabulary.Count;
        }

        /// <summary>
        /// 获得类别数量
        /// </summary>
        /// <returns></returns>
        public int GetCategoryCount()
        {
            return categories.Count;
        }

        /// <summary>
        /// 是否是全零向量
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public bool IsVectorEmpty(double[] vector)
        {
            // Uses exact comparison with zero, and an empty array also counts as empty.
            if (vector.Count(p => p == 0f) == vector.Length)
            {
                return true;
            }

            return false;
        }

        public double[] TextToVector(string text)
        {
            double[] vector = new double[vocabulary.Count];
            string[] words = Tokenize(text);

            foreach (string word in words)
            {
                int index;
                // Unknown words are skipped and do not count toward the sum below.
                if (vocabulary.TryGetValue(word, out index))
                {
                    vector[index] += 1.0;
                }
            }

            double sum = vector.Sum();
            // Counts are divided by the number of known words. For example, tokens [a, b, a] with
            // a→0 and b→1 give [2, 1], then [0.667, 0.333]. With no known word the vector stays
            // all zeros.
            if (sum > 0)
            {
                for (int i = 0; i < vector.Length; i++)
                    vector[i] /= sum;
            }

            return vector;
        }

        /// <summary>
        /// 标签转向量
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public double[] LabelToVector(string label)
        {
            double[] vector = new double[categories.Count];
            int index = categories.IndexOf(label);
            // An unknown label yields an all-zero vector.
            if (index >= 0)
            {
                vector[index] = 1.0;
            }
            return vector;
        }

        /// <summary>
        /// 向量转标签
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public string VectorToLabel(double[] vector)
        {
            if (vector.Length == 0)
                return string.Empty;

            int maxIndex = 0;
            double maxValue = vector[0];

            for (int i = 1; i < vector.Length; i++)
            {
                // Strict comparison keeps the first index on ties, e.g. [0.2, 0.5, 0.5] gives
                // index 1.
                if (vector[i] > maxValue)
                {
                    maxValue = vector[i];
                    maxIndex = i;
                }
            }

            // A vector longer than the category list can point past its end, and then "Unknown" is
            // returned.
            return categories.Count > maxIndex ? categories[maxIndex] : "Unknown";
        }

        private string[] Tokenize(string text)
        {
            //使用高精度分词器
            ChineseEnglishTokenizer segmenter = new ChineseEnglishTokenizer();
            // Text is lowercased before segmentation, and a null text throws here.
            List<string> words = segmenter.Segment(text.ToLower());

            return words.ToArray();
        }
    }
}
