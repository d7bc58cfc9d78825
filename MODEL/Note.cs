/*
 * Defines a Note with title, category, content, two status codes, tokens and a numeric vector. It
 * also defines NoteScore, which pairs a Note with a summary text and a score.
 */
using System;
using System.Collections.Generic;

namespace MODEL
{
    public class Note
    {
        public int Id { get; set; }
        public String Title { get; set; }
        public String Category { get; set; }
        public String Content { get; set; }
        /// <summary>
        /// 0:未创建子任务 1:创建子任务
        /// </summary>
        public int Status1 { get; set; }

        /// <summary>
        /// 0:未开始 1:进行中 2:已完成
        /// </summary>
        public int Status2 { get; set; }
        /// <summary>
        /// Tokens and Vector are null until assigned.
        /// </summary>
        public List<String> Tokens { get; set; }
        public double[] Vector { get; set; }
    }

    public class NoteScore
    {
        public Note Note { get; set; }
        public string Summary{get;set;}
        public double Score { get; set; }
    }
}
