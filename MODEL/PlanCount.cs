/*
 * Holds counts of plan records: total, not started, in progress, done and due today.
 */
namespace MODEL
{
    public class PlanCount
    {
        public int RecordCount { get; set; }
        public int NoStartCount { get; set; }
        public int GoingCount { get; set; }
        public int DoneCount { get; set; }
        public int TodayTodoCount { get; set; }
    }
}
