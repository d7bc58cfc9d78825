/*
 * Holds the fields of a login reply; ToObj builds an instance from a JSON string through
 * JsonHelper.
 */
using Dornelor;

namespace Callano.Json
{
    /// <summary>
    /// 登录应答JSON
    /// </summary>
    public class RespLoginJson
    {
        public bool Result { get; set; }
        public string ErrorString { get; set; }
        public string CODE { get; set; }
        public string UserName { get; set; }
        public string CnUserName { get; set; }
        public string Password { get; set; }
        public string TOKEN { get; set; }

        /// <summary>
        /// Static, so a reply string can be turned into an object without an existing instance.
        /// </summary>
        public static RespLoginJson ToObj(string json)
        {
            return JsonHelper.DeserializeJsonToObject<RespLoginJson>(json);
        }
    }
}
