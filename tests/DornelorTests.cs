/*
 * Tests the Dornelor helpers. XmlHelper reads and rewrites an app config file, NHashtable keeps
 * its keys in insertion order, and the converters fall back to set values on bad input.
 * ReflectHelper finds DbKey properties and calls methods by name, JsonHelper round-trips an
 * object, FileINIHelper reads one key from one section, and HttpHelper posts to a local listener.
 * The XML tests share one piece of process state, the host's argv[0]: each XmlHelperTests instance
 * points it at its own temp folder before writing the config and restores it in Dispose. Because
 * xUnit builds a new instance for each test, every XML test starts from the same config text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dornelor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// XmlHelper reads Application.ExecutablePath + ".config". Under Mono that path is argv[0], and under
    /// `dotnet test` argv[0] is the SDK's shared testhost.net48.exe, whose .config the SDK itself uses.
    /// So each test points argv[0] of this host at a private folder, and puts argv back afterwards.
    /// </summary>
    public class XmlHelperTests : IDisposable
    {
        /// <summary>
        /// Resolved from the running process itself, so it works only when the host runtime exports
        /// this function; both calls pass argc equal to the length of the array they hand over.
        /// </summary>
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// The config every test starts from. DbSection is declared with IgnoreSectionHandler, so
        /// the configuration system accepts a section it does not parse. The DB element carrying
        /// isdefine supplies the column headers, with type, width and the iskey or isprimary marks,
        /// and the other DB element is the one stored row.
        /// </summary>
        const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections><section name=""DbSection"" type=""System.Configuration.IgnoreSectionHandler"" /></configSections>
  <appSettings><add key=""Port"" value=""8080"" /></appSettings>
  <connectionStrings />
  <Note>旧值</Note>
  <DbSection tag=""db"" mode=""list"">
    <DB isdefine=""是""><IP type=""1"" width=""80"" iskey=""是"" /><数据库名称 type=""1"" width=""80"" isprimary=""是"" /><用户名 type=""1"" width=""60"" iskey=""是"" /><密码 type=""1"" width=""60"" /></DB>
    <DB><IP>127.0.0.1</IP><数据库名称>todo</数据库名称><用户名>sa</用户名><密码>pw</密码></DB>
  </DbSection>
</configuration>";

        /// <summary>
        /// Captured as a field initializer, before the constructor replaces argv, so that Dispose
        /// can put the real arguments back.
        /// </summary>
        readonly string[] _args = Environment.GetCommandLineArgs();
        /// <summary>
        /// A new GUID per instance, so no two tests and no leftover folder from an earlier run
        /// share a config file.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "xmlhelper-" + Guid.NewGuid().ToString("N"));
        readonly string _cfg;

        public XmlHelperTests()
        {
            Directory.CreateDirectory(_dir);
            // Must run before Application.ExecutablePath is read on the next line; the config path
            // then becomes <dir>/host.exe.config.
            mono_runtime_set_main_args(1, new[] { Path.Combine(_dir, "host.exe") });
            _cfg = Application.ExecutablePath + ".config";
            // If the redirect did not take effect, this stops the constructor before
            // File.WriteAllText can run.
            Assert.Equal(_dir, Path.GetDirectoryName(_cfg)); // never write next to the SDK's testhost
            File.WriteAllText(_cfg, Config);
        }

        public void Dispose()
        {
            // Arguments are restored first; the recursive delete then removes the config and
            // anything else XmlHelper wrote in the folder.
            mono_runtime_set_main_args(_args.Length, _args);
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ReadsAndSavesNodesAppSettingsAndConnectionString()
        {
            // SetAppConfig overwrites the existing Port and adds the missing Theme; GetValueINT
            // reads the same setting parsed as an int.
            XmlHelper.SetAppConfig("Port", "9090");
            XmlHelper.SetAppConfig("Theme", "蓝");
            Assert.Equal("9090", XmlHelper.GetAppConfig("Port"));
            Assert.Equal(9090, XmlHelper.GetValueINT("Port"));
            Assert.Equal("蓝", XmlHelper.GetAppConfig("Theme"));
            // RemoveNode drops the add element whose key attribute equals Theme, after which
            // GetAppConfig returns an empty string, not null, for the missing key.
            XmlHelper.RemoveNode(_cfg, "configuration/appSettings/add", "key", "Theme");
            Assert.Equal("", XmlHelper.GetAppConfig("Theme"));

            // Adds an add element named ConnectionString under the empty connectionStrings; the
            // expected text fixes the order of the parts and the trailing semicolon.
            XmlHelper.SetSqlserverConnAppConfig("127.0.0.1", "todo", "sa", "pw");
            Assert.Equal("Data Source=127.0.0.1;Initial Catalog=todo;Persist Security Info=True;User ID=sa;Password=pw;",
                XmlHelper.GetNodeAttribute(_cfg, "configuration/connectionStrings/add", "name", "ConnectionString", "connectionString"));

            // One text node and one attribute are replaced, and each is read back by a different
            // route: from the raw file text and through Get_XmlNode.
            XmlHelper.SaveNode(_cfg, "Note", "新值");
            XmlHelper.SaveNodeAttribute(_cfg, "DbSection", "tag", "db2");
            Assert.Equal("新值", XmlHelper.GetNodeByName(File.ReadAllText(_cfg), "Note"));
            Assert.Equal("db2", XmlHelper.Get_XmlNode("DbSection").Attributes["tag"].Value);
        }

        [Fact]
        public void ConfigSectionRowsAreListedCheckedAddedUpdatedAndDeleted()
        {
            // Only DbSection is declared in configSections, so exactly one section comes back,
            // with name, tag and mode taken from the element and its attributes.
            Cfg_Section section = Assert.Single(XmlHelper.Get_Cfg_Section_List());
            Assert.Equal(new[] { "DbSection", "db", "list" }, new[] { section.Name, section.Tag, section.Mode });
            Assert.Equal(new[] { "IP", "数据库名称", "用户名", "密码" }, section.Cfg_Ds.HeaderList.Select(h => h.name));
            Cfg_Row stored = Assert.Single(section.Cfg_Ds.RowList);
            // BuildSqlConnstring orders the parts differently from SetSqlserverConnAppConfig and
            // ends without a semicolon, so the two results never compare equal.
            Assert.Equal("Data Source=127.0.0.1;Initial Catalog=todo;User ID=sa;Password=pw;Persist Security Info=True", XmlHelper.BuildSqlConnstring(stored));
            Assert.Equal("sa", XmlHelper.Get_Cfg_Row_NodeVal("DbSection", "todo", "用户名"));
            Assert.Equal("todo", XmlHelper.Get_Cfg_Row("DbSection", "todo").FieldList[1].value);
            Assert.Equal("pw", XmlHelper.Get_Cfg_Row_Single("DbSection").FieldList[3].value);

            // Same IP and user (the key fields) under another database name (the primary field).
            Cfg_Row added = new Cfg_Row { FieldList = stored.FieldList.Select(f => new Cfg_Field { name = f.name, value = f.value, isprimary = f.isprimary, iskey = f.iskey }).ToList() };
            // Each field is copied into a new Cfg_Field, so changing the copy's database name
            // leaves the stored row untouched.
            added.FieldList[1].value = "todo2";
            string primaryName = "", keyName = "";
            Assert.False(XmlHelper.IsExistSamePrimary("DbSection", added, ref primaryName));
            Assert.True(XmlHelper.IsExistSamePrimary("DbSection", stored, ref primaryName));
            Assert.Equal("数据库名称", primaryName);
            Assert.True(XmlHelper.IsExistSameKey("DbSection", added, ref keyName));
            Assert.Equal("IP,用户名", keyName);

            // Convert2Xml appends the copy as a second DB element, and Convert2Row returns the
            // rows in document order.
            XmlHelper.Convert2Xml("DbSection", added);
            Assert.Equal(new[] { "todo", "todo2" }, XmlHelper.Convert2Row("DbSection").RowList.Select(r => r.FieldList[1].value));
            // With two rows, Get_Cfg_Row_Single returns a row whose FieldList is empty, not null.
            Assert.Empty(XmlHelper.Get_Cfg_Row_Single("DbSection").FieldList); // two rows: not a single-item section

            // Both updates find the row by its primary value. Update_Cfg_Row takes a partial row
            // and writes only the field it names, here 用户名.
            XmlHelper.Update_Cfg_Row_Node("DbSection", "todo2", "密码", "pw2");
            XmlHelper.Update_Cfg_Row("DbSection", "todo", new Cfg_Row { FieldList = new List<Cfg_Field> { new Cfg_Field { name = "用户名", value = "root" } } });
            Assert.Equal("pw2", XmlHelper.Get_Cfg_Row_NodeVal("DbSection", "todo2", "密码"));
            Assert.Equal("root", XmlHelper.Get_Cfg_Row_NodeVal("DbSection", "todo", "用户名"));

            XmlHelper.Delete_Cfg_Row("DbSection", "todo");
            XmlHelper.Update_Cfg_Row_Single_Node("DbSection", "IP", "127.0.0.2");
            XmlHelper.Update_Cfg_Row_Single("DbSection", new Cfg_Row { FieldList = new List<Cfg_Field> { new Cfg_Field { name = "用户名", value = "u2" } } });
            Assert.Equal(new[] { "127.0.0.2", "todo2", "u2", "pw2" }, XmlHelper.Get_Cfg_Row_Single("DbSection").FieldList.Select(f => f.value));
        }
    }

    public class DornelorRuleTests
    {
        [Fact]
        public void NHashtableKeysKeepInsertionOrder()
        {
            NHashtable ht = new NHashtable();
            foreach (string k in new[] { "zeta", "alpha", "mid", "ID" }) ht.Add(k, null);
            ht.Remove("alpha");
            ht["new"] = 1;
            ht["zeta"] = 2; // setting an existing key keeps its place
            // Reading Keys through a Hashtable reference gives the same order, so code holding the
            // base type sees it too; the removed key's place is gone, and new keys go to the end.
            Assert.Equal(new object[] { "zeta", "mid", "ID", "new" }, ((Hashtable)ht).Keys.Cast<object>());
            // After Clear the order starts over, and both the indexer and Add append new keys.
            ht.Clear();
            ht["b"] = 1;
            ht.Add("a", 2);
            Assert.Equal(new object[] { "b", "a" }, ht.Keys.Cast<object>());
        }

        [Fact]
        public void ConvertersFallBackOnBadInput()
        {
            // Bad input does not throw. An unparsable date becomes 1900-01-01,
            // ConvertToIntWithMinValue gives int.MinValue and null gives 0. ToInt accepts
            // surrounding spaces and returns an enum's numeric value, so Wednesday gives 3.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), "2024-05-06 07:08:09".ToDateTime());
            Assert.Equal(new DateTime(1900, 1, 1), "不是日期".ToDateTime());
            Assert.Equal(12, " 12 ".ToInt());
            Assert.Equal(int.MinValue, ConvertHelper.ConvertToIntWithMinValue("1x"));
            Assert.Equal(0, ConvertHelper.ConvertToIntWithOutNull(null));
            Assert.Equal(3, DayOfWeek.Wednesday.ToInt());
        }

        /// <summary>
        /// ID uses the bare DbKey and Seq the form taking a name and true; IsKeyFilledByTable below
        /// returns true for ID and false for Seq.
        /// </summary>
        class Keyed { [DbKey] public int ID { get; set; } public string Name { get; set; } [DbKey("SEQ_X", true)] public int Seq { get; set; } }
        class NoKey { public int ID { get; set; } }
        class Target { public string Last; public void Ping() { Last = "ping"; } public void Take(object o) { Last = "take:" + o; } }

        [Fact]
        public void ReflectHelperFindsDbKeysAndInvokesByName()
        {
            // Keys come back in declaration order, and a class with no DbKey gives null instead of
            // an exception.
            Assert.Equal("ID", ReflectHelper.getFirstDbKeyField<Keyed>().Name);
            Assert.Equal(new[] { "ID", "Seq" }, ReflectHelper.getDbKeyFields<Keyed>().Select(p => p.Name));
            Assert.Null(ReflectHelper.getFirstDbKeyField<NoKey>());
            Assert.True(ReflectHelper.IsKeyFilledByTable(typeof(Keyed).GetProperty("ID")));
            Assert.False(ReflectHelper.IsKeyFilledByTable(typeof(Keyed).GetProperty("Seq")));

            Target t = new Target();
            // MethodInvoke looks the method up by name and passes any extra arguments, so Take
            // receives the boxed 5.
            ReflectHelper.MethodInvoke(t, "Ping");
            Assert.Equal("ping", t.Last);
            ReflectHelper.MethodInvoke(t, "Take", 5);
            Assert.Equal("take:5", t.Last);
        }

        public class Msg { public string Title { get; set; } public DateTime When { get; set; } public List<int> Ids { get; set; } }

        [Fact]
        public void JsonRoundTrip()
        {
            // Passes only if the serializer keeps the non-ASCII title, the DateTime to the second
            // and the order of the list.
            string json = JsonHelper.SerializeObject(new Msg { Title = "计划", When = new DateTime(2024, 5, 6, 7, 8, 9), Ids = new List<int> { 3, 1 } });
            Msg back = JsonHelper.DeserializeJsonToObject<Msg>(json);
            Assert.Equal(new object[] { "计划", new DateTime(2024, 5, 6, 7, 8, 9), 3, 1 }, new object[] { back.Title, back.When, back.Ids[0], back.Ids[1] });
        }

        [Fact]
        public void IniReadsKeyOfSectionAndKeepsValueWhenKeyIsMissing()
        {
            string path = Path.GetTempFileName();
            try
            {
                // The same key sits in two sections, and in the target section it has spaces
                // around the equals sign; the expected 1 shows the lookup stays in the named
                // section and drops those spaces. The file is UTF-8.
                File.WriteAllText(path, "[其他]\nAUTORUN=0\n[服务参数]\n; 注释\nAUTORUN = 1\n", Encoding.UTF8);
                FileINIHelper ini = new FileINIHelper(path);
                string value = "";
                Assert.True(ini.IniReadValue("服务参数", "AUTORUN", ref value));
                Assert.Equal("1", value);
                // A miss returns false and leaves the ref value untouched, so a default set by the
                // caller survives.
                value = "默认";
                Assert.False(ini.IniReadValue("服务参数", "NOKEY", ref value));
                Assert.Equal("默认", value);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public async Task HttpPostSendsBodyAndReturnsReply()
        {
            // Port 0 lets the OS pick a free port, which is read and released so that HttpListener
            // can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                // The server answers exactly one request on a worker thread, echoing the HTTP
                // method and the body decoded as UTF-8, so the reply shows what PostToURL actually
                // sent.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] reply = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + " 回:" + body);
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                });
                Assert.Equal("POST 回:{\"a\":\"中\"}", HttpHelper.PostToURL(url + "api", "{\"a\":\"中\"}"));
                // Awaiting rethrows any exception from the server side, and the finally closes the
                // listener even when an assertion fails.
                await server;
            }
            finally { listener.Close(); }
        }
    }
}
