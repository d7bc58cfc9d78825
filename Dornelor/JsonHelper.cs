/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert that turn objects into JSON text and back,
 * using default settings.
 */
using Newtonsoft.Json;

namespace Dornelor
{
    /// <summary>
    /// JSON助手
    /// </summary>
    public static class JsonHelper
    {
        public static string SerializeObject(object o)
        {
            return JsonConvert.SerializeObject(o);
        }

        public static T DeserializeJsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
