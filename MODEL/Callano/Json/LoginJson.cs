/*
 * Login request carrying Name and Password, which tojson turns into a JSON string through
 * JsonHelper.
 */
using Dornelor;

namespace Callano.Json
{
    /// <summary>
    /// 登录请求JSON
    /// </summary>
    public class LoginJson
    {
        public string Name { get; set; }
        public string Password { get; set; }

        public string tojson()
        {
            return JsonHelper.SerializeObject(this);
        }
    }
}
