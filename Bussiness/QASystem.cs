/*
 * Answers questions from a set of in-memory notes using TF-IDF vectors plus a word-overlap bonus.
 * AddNote tokenizes a note, replaces any note with the same Id and grows the shared vocabulary.
 * Build for all notes, or Build(note), then fills the vectors, and it must run before querying, or
 * unbuilt notes score only their overlap bonus. A question becomes a plain TF vector over the same
 * vocabulary, and every note is scored by cosine similarity. The best-matching content sentence of
 * the chosen note is returned as the answer. The vocabulary, notes and stop-word list are the
 * state all these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using MODEL;

namespace Bussiness
{
    public class QASystem
    {
        /// <summary>
        /// Every added note, one entry per Id. Document counts for IDF are taken over this list.
        /// </summary>
        private List<Note> notes;
        /// <summary>
        /// Maps each non-stop token to its vector column. Indices run from 0 to Count-1 in order of
        /// first appearance and are never removed, so the words of a replaced note stay in the
        /// vocabulary.
        /// </summary>
        private Dictionary<string, int> vocabulary;
        /// <summary>
        /// Tokens left out of the vocabulary and out of term-frequency counts. They are compared by
        /// exact string match.
        /// </summary>
        private List<string> stopWords;

        public QASystem()
        {
            notes = new List<Note>();
            vocabulary = new Dictionary<string, int>();
            
            // 停用词表（忽略无意义的词）
            stopWords = new List<string>
            {
                "the", "a", "an", "in", "on", "at", "to", "for", "of", "and", "or", "but",
                "is", "are", "was", "were", "be", "been", "being"
            };
        }

        /// <summary>
        /// 添加笔记
        /// </summary>
        public Note AddNote(int id, string title, string content, int status1, int status2, string categoryLabel,string addtime)
        {
            // Category and add time are appended to the tokenized text, so their words can match
            // questions and count toward word overlap. Only Content is searched for the answer
            // sentence. Vector stays null until a Build call.
            Note note = new Note
            {
                Id= id,
                Title = title,
                Content = content,
                Status1 = status1,
                Status2 = status2,
                Category = categoryLabel,
                Tokens = Tokenize(title + " " + content+"#"+ categoryLabel+"#"+ addtime),
                Vector = null
            };

            //强制添加索引，保证检索结果一致
            int i=notes.FindIndex(p => p.Id == id);
            // Replacing instead of adding keeps one note per Id, so re-adding an edited note
            // leaves no stale copy that could win the search.
            if (i > -1)
            {
                notes[i] = note;
            }
            else
            {
                notes.Add(note);
            }

            foreach (string word in note.Tokens)
            {
                // A new word gets the next free column, e.g. with 10 entries a new word takes
                // index 10. Existing vectors are then shorter than the vocabulary until they are
                // rebuilt or padded.
                if (!stopWords.Contains(word) && !vocabulary.ContainsKey(word))
                {
                    vocabulary[word] = vocabulary.Count;
                }
            }
            return note;
        }



        /// <summary>
        /// 建立向量
        /// </summary>
        public void Build()
        {
            // Full rebuild. IDF uses the current note count, so this should run after all notes
            // are added to give every note weights on the same basis.
            foreach (var note in notes)
            {
                note.Vector = CalculateTFIDFVector(note.Tokens);
            }
        }
        /// <summary>
        /// 建立向量
        /// </summary>
        public void Build(Note note)
        {
            // Only this note gets fresh IDF weights; other notes keep the weights from when they
            // were built. The padding below matters because CosineSimilarity returns 0 for vectors
            // of unequal length, e.g. a 5-long vector with a 7-word vocabulary gets two zeros
            // appended.
            note.Vector = CalculateTFIDFVector(note.Tokens);
            // 词汇表变长后，旧笔记的向量补0到同样长度（新词不在旧笔记中）
            foreach (var item in notes.Where(p => p.Vector != null && p.Vector.Length < vocabulary.Count))
                item.Vector = item.Vector.Concat(new double[vocabulary.Count - item.Vector.Length]).ToArray();
        }
        
        /// <summary>
        /// 回答问题（返回最相关笔记的摘要内容）
        /// </summary>
        public string AnswerQuestion(string question)
        {
            // With no notes, FindMostRelevantNote would return a null Note, so this early reply
            // keeps the extraction below from receiving one.
            if (notes.Count == 0)
                return "我没有学习过任何笔记，无法回答问题。";
            
            // 预处理问题
            List<string> questionTokens = Tokenize(question);
            
            // 计算问题的TF向量
            double[] questionVector = CalculateTFVector(questionTokens);
            
            // 找到最相关的笔记
            NoteScore scoreNote = FindMostRelevantNote(questionVector, questionTokens);
            
            // 从最相关笔记中提取答案
            return ExtractAnswerFromNote(scoreNote.Note, questionTokens,scoreNote.Score);
        }

        /// <summary>
        /// 回答问题，列出所有相关性的笔记
        /// </summary>
        /// <param name="question"></param>
        /// <param name="questionTokens"></param>
        /// <returns></returns>
        public List<NoteScore> AnswerQuestionList(string question,ref List<string> questionTokens)
        {
            List<NoteScore> returnList=new List<NoteScore>();
            // An empty list is returned, and questionTokens is left untouched, when there are no
            // notes.
            if (notes.Count == 0)
                return returnList;

            // 预处理问题
            questionTokens = Tokenize(question);

            // 计算问题的TF向量
            double[] questionVector = CalculateTFVector(questionTokens);

            // 找到最相关的笔记
            List<NoteScore> scoreNote = FindRelevantNoteList(questionVector, questionTokens);

            // Items come back in notes order, unsorted, and every note is included. Summary is
            // empty when the score is under 0.1 or no content sentence shares a token with the
            // question.
            foreach(NoteScore item in scoreNote)
            {
                // 从最相关笔记中提取答案
                item.Summary = ExtractAnswerFromNote(item.Note, questionTokens, item.Score);

                returnList.Add(item);
            }

            return returnList;
        }
        
        /// <summary>
        /// 找到最相关的笔记
        /// </summary>
        private NoteScore FindMostRelevantNote(double[] questionVector, List<string> questionTokens)
        {
            NoteScore noteScore =new NoteScore();
            Note bestNote = null;
            // Scores here are never negative, because both vectors hold only non-negative values.
            // Starting at -1 therefore lets the first note win even at score 0, so with one or
            // more notes the result always has a Note.
            double bestScore = -1;
            
            foreach (var note in notes)
            {
                // 计算余弦相似度
                double similarity = CosineSimilarity(questionVector, note.Vector);
                
                // 额外考虑词语重叠度
                int wordOverlap = questionTokens.Count(token => note.Tokens.Contains(token));
                // Each question token found among the note's tokens adds 0.1, and duplicates count
                // each time. For example, cosine 0.3 with two matches gives 0.5, so overlap can
                // outweigh a small cosine.
                similarity += wordOverlap * 0.1;
                
                // Strict comparison keeps the earlier note on ties.
                if (similarity > bestScore)
                {
                    bestScore = similarity;
                    bestNote = note;
                }
            }
            
            noteScore.Score = bestScore;
            noteScore.Note = bestNote;
            return noteScore;
        }

        /// <summary>
        /// 找到最相关的笔记
        /// </summary>
        private List<NoteScore> FindRelevantNoteList(double[] questionVector, List<string> questionTokens)
        {
            List<NoteScore> noteScoreList = new List<NoteScore>();
            Note bestNote = null;
            double bestScore = -1;

            foreach (var note in notes)
            {
                // 计算余弦相似度
                double similarity = CosineSimilarity(questionVector, note.Vector);

                // 额外考虑词语重叠度
                int wordOverlap = questionTokens.Count(token => note.Tokens.Contains(token));
                // Same scoring as FindMostRelevantNote, but every note is kept with its score.
                similarity += wordOverlap * 0.1;
                NoteScore noteScore= new NoteScore();
                noteScore.Score = similarity;
                noteScore.Note = note;
                noteScoreList.Add(noteScore);
                
            }
            return noteScoreList;
        }
        
        /// <summary>
        /// 从笔记中提取相关答案
        /// </summary>
        private string ExtractAnswerFromNote(Note note, List<string> questionTokens,double score)
        {
            // A score under 0.1 means no token overlap and a cosine below 0.1, and it gives no
            // answer.
            if (score < 0.1)
            {
                return string.Empty;
            }

            //按句子拆分笔记内容
            List<string> sentences = SplitIntoSentences(note.Content);

            string bestSentence = "";
            int bestSentenceScore = 0;
            
            foreach (var sentence in sentences)
            {
                // 计算句子与问题的相关性
                List<string> sentenceTokens = Tokenize(sentence);
                // Counts the question tokens present in the sentence. For example, question [a, b,
                // c] against a sentence holding a and c scores 2. Strict comparison keeps the
                // first sentence on ties.
                int matchCount = questionTokens.Count(token => sentenceTokens.Contains(token));
                
                if (matchCount > bestSentenceScore)
                {
                    bestSentenceScore = matchCount;
                    bestSentence = sentence;
                }
            }
            
            // When no sentence shares a token, the answer is empty even if the note scored well,
            // e.g. when the match came only from the title or category.
            if (bestSentenceScore > 0)
            {
                return bestSentence.Trim();
            }

            
            return string.Empty;
        }
        
        /// <summary>
        /// 计算词频向量
        /// </summary>
        private double[] CalculateTFVector(List<string> tokens)
        {
            // Sized to the vocabulary at call time, so a question vector lines up with note
            // vectors built against the same vocabulary.
            double[] vector = new double[vocabulary.Count];
            Dictionary<string, int> wordFrequency = new Dictionary<string, int>();
            
            foreach (string token in tokens)
            {
                // Stop words are left out of the counts but still count in tokens.Count below.
                if (stopWords.Contains(token))
                    continue;
                
                if (wordFrequency.ContainsKey(token))
                    wordFrequency[token]++;
                else
                    wordFrequency[token] = 1;
            }
            
            foreach (var kvp in wordFrequency)
            {
                // Words outside the vocabulary are dropped, so question words never add columns.
                if (vocabulary.ContainsKey(kvp.Key))
                {
                    int index = vocabulary[kvp.Key];
                    // Divides by all tokens, including stop words and unknown words. For example,
                    // [the, cat, cat, sat] gives cat 2/4 = 0.5 and sat 1/4 = 0.25.
                    vector[index] = (double)kvp.Value / tokens.Count;
                }
            }
            
            return vector;
        }
        
        /// <summary>
        /// 计算TF-IDF向量
        /// </summary>
        private double[] CalculateTFIDFVector(List<string> tokens)
        {
            double[] tfVector = CalculateTFVector(tokens);
            // Each column is TF times ln(notes / notes containing the word). For example, with 4
            // notes, a word in 1 of them and TF 0.5, the value is 0.5 * ln 4 ≈ 0.69. A word found
            // in every note, or in none, gets weight 0.
            double[] tfidfVector = new double[vocabulary.Count];
            
            for (int i = 0; i < tfidfVector.Length; i++)
            {
                // Finds the word for column i by scanning the whole dictionary, so one vector
                // costs a number of lookups equal to the vocabulary size squared.
                string term = vocabulary.FirstOrDefault(x => x.Value == i).Key;
                if (term == null) continue;
                
                // 计算包含该词的笔记数
                int docCount = notes.Count(note => note.Tokens.Contains(term));
                
                // 计算IDF
                double idf = docCount > 0 ? Math.Log((double)notes.Count / docCount) : 0;
                
                // TF-IDF = TF * IDF
                tfidfVector[i] = tfVector[i] * idf;
            }
            
            return tfidfVector;
        }
        
        /// <summary>
        /// 计算余弦相似度
        /// </summary>
        private double CosineSimilarity(double[] vectorA, double[] vectorB)
        {
            // A null vector covers notes not yet built, and a length mismatch covers vectors built
            // before the vocabulary grew. Both score 0 instead of throwing.
            if (vectorA == null || vectorB == null || vectorA.Length != vectorB.Length)
                return 0;
            
            double dotProduct = 0;
            double magnitudeA = 0;
            double magnitudeB = 0;
            
            for (int i = 0; i < vectorA.Length; i++)
            {
                dotProduct += vectorA[i] * vectorB[i];
                magnitudeA += vectorA[i] * vectorA[i];
                magnitudeB += vectorB[i] * vectorB[i];
            }
            
            magnitudeA = Math.Sqrt(magnitudeA);
            magnitudeB = Math.Sqrt(magnitudeB);
            
            // A zero vector, such as a question with no vocabulary words, scores 0 instead of
            // dividing by zero.
            if (magnitudeA == 0 || magnitudeB == 0)
                return 0;
            
            return dotProduct / (magnitudeA * magnitudeB);
        }
        
        #region 辅助方法
        /// <summary>
        /// 分词
        /// </summary>
        private List<string> Tokenize(string text)
        {
            //使用高精度分词器
            ChineseEnglishTokenizer segmenter = new ChineseEnglishTokenizer();
            // A new tokenizer is created on every call. Its token list is returned as is, with no
            // lowercasing or stop-word removal here.
            return segmenter.Segment(text);

        }
        
        // 将文本分解为句子
        private List<string> SplitIntoSentences(string text)
        {
            // Null or empty content yields no sentences, so no answer is extracted.
            if (string.IsNullOrEmpty(text))
                return new List<string>();

            // 使用智能句子分解器
            return SentenceSplitter.SplitSentences(text);
        }
        
        private string TruncateText(string text, int maxLength)
        {
            if (text.Length <= maxLength)
                return text;
            // The result is up to three characters longer than maxLength, e.g. a 10-character text
            // cut to 5 gives 8 characters.
            return text.Substring(0, maxLength) + "...";
        }
        #endregion
    }
}
