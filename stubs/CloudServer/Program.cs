// 云端服务器的替身（stand-in）：在本机 127.0.0.1 上代替程序的云端服务器，供登录与计划同步使用。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    /// <summary>
    /// 云端服务器替身：用法 CloudServer.exe 端口 [数据文件]
    /// </summary>
    class Program
    {
        /// <summary>
        /// 所有请求共用的锁
        /// </summary>
        static readonly object Sync = new object();

        /// <summary>
        /// 用户表（users.json）
        /// </summary>
        static JArray Users;

        /// <summary>
        /// 数据：{ Tokens: { 口令: 登录名 }, Plans: { 登录名: { PLANGUID: 计划 } } }
        /// </summary>
        static JObject Data;

        /// <summary>
        /// 一次性登录码（CODE -> 登录名），只在内存中
        /// </summary>
        static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();

        static string DataPath;
        static HttpListener Listener;

        static int Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            DataPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(dir, "clouddata.json"));
            Users = (JArray)Parse(File.ReadAllText(Path.Combine(dir, "users.json"), Encoding.UTF8));
            Data = File.Exists(DataPath)
                ? (JObject)Parse(File.ReadAllText(DataPath, Encoding.UTF8))
                : new JObject { { "Tokens", new JObject() }, { "Plans", new JObject() } };

            Listener = new HttpListener();
            Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            Listener.Start();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; Listener.Stop(); };
            Console.WriteLine("CloudServer listening on http://127.0.0.1:" + port + "/ (data: " + DataPath + ")");

            while (Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = Listener.GetContext(); }
                catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(Handle, ctx);
            }
            Console.WriteLine("CloudServer stopped");
            return 0;
        }

        /// <summary>
        /// 处理一个请求
        /// </summary>
        static void Handle(object state)
        {
            HttpListenerContext ctx = (HttpListenerContext)state;
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
            string type = "application/json";
            string text;
            try
            {
                if (path == "/sso")
                {
                    type = "text/html";
                    lock (Sync) text = Sso(ctx.Request.QueryString["CODE"]);
                }
                else
                {
                    string body;
                    using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    JObject req = (JObject)Parse(body);
                    JObject resp;
                    lock (Sync) resp = Api(path, req);
                    if (resp == null)
                    {
                        ctx.Response.StatusCode = 404;
                        resp = Fail("未知接口：" + path);
                    }
                    text = resp.ToString(Formatting.None);
                }
            }
            catch (Exception ex)
            {
                text = Fail("请求处理异常：" + ex.Message).ToString(Formatting.None);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// 接口（在锁内调用）；未知接口返回 null
        /// </summary>
        static JObject Api(string path, JObject req)
        {
            string token = (string)req["TOKEN"];
            JObject user;
            switch (path)
            {
                case "/api/login":
                    user = Users.Children<JObject>().FirstOrDefault(u =>
                        (string)u["Name"] == (string)req["Name"] && (string)u["Password"] == (string)req["Password"]);
                    if (user == null) return Fail("用户名或密码错误");
                    token = Guid.NewGuid().ToString();
                    Data["Tokens"][token] = user["Name"];
                    Save();
                    return LoginReply(user, token, null);

                case "/api/loginbytoken":
                    user = UserOf(token);
                    // 文案含“用户名或密码错误”，程序据此提示重新登录
                    if (user == null) return Fail("口令无效，用户名或密码错误");
                    string code = Guid.NewGuid().ToString();
                    Codes[code] = (string)user["Name"];
                    return LoginReply(user, token, code);

                case "/api/addorupdate":
                    user = UserOf(token);
                    if (user == null) return Fail("口令无效");
                    JObject plans = PlansOf((string)user["Name"]);
                    JArray succ = new JArray();
                    foreach (JObject plan in (req["PlanList"] as JArray ?? new JArray()).Children<JObject>())
                    {
                        string guid = (string)plan["PLANGUID"];
                        plans[guid] = plan;
                        succ.Add(guid);
                    }
                    Save();
                    return new JObject { { "Result", true }, { "SuccGUIDList", succ } };

                case "/api/fetchlist":
                    user = UserOf(token);
                    if (user == null) return Fail("口令无效");
                    string from = (string)req["FromTime"];
                    DateTime? fromTime = string.IsNullOrEmpty(from) ? (DateTime?)null : DateTime.Parse(from, CultureInfo.InvariantCulture);
                    JArray list = new JArray(PlansOf((string)user["Name"]).Properties()
                        .Select(p => p.Value)
                        .Where(p => fromTime == null || TimeOf(p["EDITTIME"]) > fromTime.Value));
                    return new JObject { { "Result", true }, { "PlanList", list } };
            }
            return null;
        }

        /// <summary>
        /// 单点登录页：显示登录码所属用户，登录码用后作废
        /// </summary>
        static string Sso(string code)
        {
            string name = null;
            JObject user = null;
            if (code != null && Codes.TryGetValue(code, out name))
            {
                Codes.Remove(code);
                user = Users.Children<JObject>().FirstOrDefault(u => (string)u["Name"] == name);
            }
            string msg = user == null
                ? "登录码无效或已使用。"
                : "欢迎，" + (string)user["CnUserName"] + "（" + name + "）！";
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>云端</title></head><body><p>" + msg + "</p></body></html>";
        }

        static JObject LoginReply(JObject user, string token, string code)
        {
            return new JObject
            {
                { "Result", true }, { "ErrorString", null }, { "CODE", code },
                { "UserName", user["Name"] }, { "CnUserName", user["CnUserName"] },
                { "Password", user["Password"] }, { "TOKEN", token }
            };
        }

        static JObject Fail(string error)
        {
            return new JObject { { "Result", false }, { "ErrorString", error } };
        }

        /// <summary>
        /// 口令对应的用户，未知口令返回 null
        /// </summary>
        static JObject UserOf(string token)
        {
            string name = string.IsNullOrEmpty(token) ? null : (string)Data["Tokens"][token];
            return name == null ? null : Users.Children<JObject>().FirstOrDefault(u => (string)u["Name"] == name);
        }

        /// <summary>
        /// 用户的计划表（PLANGUID -> 计划），没有则新建
        /// </summary>
        static JObject PlansOf(string name)
        {
            JObject all = (JObject)Data["Plans"];
            if (all[name] == null) all[name] = new JObject();
            return (JObject)all[name];
        }

        static DateTime TimeOf(JToken t)
        {
            string s = (string)t;
            return string.IsNullOrEmpty(s) ? DateTime.MinValue : DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 解析 JSON，日期保持原样的字符串，允许注释
        /// </summary>
        static JToken Parse(string text)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader, new JsonLoadSettings());
        }

        /// <summary>
        /// 写数据文件（先写临时文件再替换）
        /// </summary>
        static void Save()
        {
            string tmp = DataPath + ".tmp";
            File.WriteAllText(tmp, Data.ToString(Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(DataPath)) File.Replace(tmp, DataPath, null);
            else File.Move(tmp, DataPath);
        }
    }
}
