/*
 * Wraps a single token string and serializes it to JSON.
 */
using Dornelor;

namespace MODEL
{
    /// <summary>
    /// 口令JSON
    /// </summary>
    public class TokenJson
    {
        public string TOKEN { get; set; }

        public string tojson()
        {
            return JsonHelper.SerializeObject(this);
        }
    }
}
