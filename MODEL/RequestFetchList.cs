/*
 * Holds a token and a from-time string, and serializes itself to JSON.
 */
using Dornelor;

namespace MODEL
{
    public class RequestFetchList
    {
        public string TOKEN { get; set; }
        public string FromTime { get; set; }

        public string tojson()
        {
            return JsonHelper.SerializeObject(this);
        }
    }
}
