/*
 * Pairs one Plan record with a double score value.
 */
using Model;

namespace MODEL
{
    public class PlanScore
    {
        public Plan Plan { get; set; }
        public double Score{get;set;}
    }
}
