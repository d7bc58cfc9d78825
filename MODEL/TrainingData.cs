/*
 * Pairs an input array of doubles with an output array.
 */
namespace MODEL
{
    public class TrainingData
    {
        public double[] Input { get; set; }
        public double[] Output { get; set; }
    }
}
