/*
 * Reads and rewrites XML, mostly the running program's own .config file. Each method loads a fresh
 * XmlDocument, finds nodes with a "//" + name XPath query, and saves the whole file back when it
 * writes. The low-level helpers read or set a node's text or an attribute, picking elements by a
 * key attribute. The appSettings and connectionStrings helpers go through these. The Cfg_ methods
 * treat a custom section as a table: the section's first child holds the field definitions, and
 * every other child element is a row whose child elements are fields, found through the field
 * flagged isprimary. No state is kept between calls, so each write reloads the file from disk.
 * Most table methods wrap any failure in a new Exception whose message holds the method signature
 * plus the inner exception text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Configuration;
using System.Linq;

namespace Dornelor
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing is cached and every call reads the
    /// current file.
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// 从xml中获取节点值
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetNodeByName(string xml, string nodeName)
        {
            // Parses the given text rather than a file path, so an empty or malformed string
            // throws XmlException from LoadXml. Setting XmlResolver to null stops the loader from
            // fetching external resources such as DTDs.
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // The "//" prefix searches the whole document and returns the first match in document
            // order. nodeName may itself be a relative path such as "appSettings/add".
            XmlNode node = doc.SelectSingleNode("//" + nodeName);
            if (node != null)
            {
                // InnerText joins the text of all descendants, so an element with child elements
                // returns their texts run together.
                return node.InnerText;
            }
            // A missing node gives an empty string, so callers cannot tell "absent" from "present
            // but empty".
            return string.Empty;
        }

        /// <summary>
        /// 保存Xml中某节点值
        /// </summary>
        /// <param name="xmlpath"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        public static void SaveNode(string xmlpath, string nodeName, string nodeValue)
        {
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Load reads from a file path, unlike GetNodeByName, which takes XML text.
            doc.Load(xmlpath);
            XmlNode node = doc.SelectSingleNode("//" + nodeName);
            // Setting InnerText replaces all child nodes of the first match with one text node.
            // When nothing matches, node is null, the assignment throws, and Save is never
            // reached, so the file is left as it was.
            node.InnerText = nodeValue;
            doc.Save(xmlpath);
        }

        /// <summary>
        /// 保存Xml中某节点指定Attribute的值
        /// </summary>
        /// <param name="xmlpath"></param>
        /// <param name="nodeName"></param>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        public static void SaveNodeAttribute(string xmlpath, string nodeName, string attributeName, string attributeValue)
        {
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlpath);
            // The cast needs the match to be an element. SetAttribute adds the attribute when
            // absent and overwrites it when present.
            XmlElement node = (XmlElement)doc.SelectSingleNode("//" + nodeName);
            node.SetAttribute(attributeName, attributeValue);
            doc.Save(xmlpath);
        }

        /// <summary>
        ///  保存节点的属性
        /// </summary>
        /// <param name="xmlpath"></param>
        /// <param name="nodeName"></param>
        /// <param name="keyName"></param>
        /// <param name="keyText"></param>
        /// <param name="valueName"></param>
        /// <param name="valueText"></param>
        public static void SaveNodeAttribute(string xmlpath, string nodeName, string keyName, string keyText, string valueName, string valueText)
        {
            // Works as an upsert. Every element matching nodeName whose keyName attribute equals
            // keyText gets valueName set; when none matches, a new element carrying both
            // attributes is appended under the parent path.
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlpath);
            bool isExist = false;
            XmlNodeList nodeList = doc.SelectNodes("//" + nodeName);
            // The loop does not stop at the first hit, so when duplicate keys exist, every one of
            // them is updated.
            foreach (XmlNode node in nodeList)
            {
                // Every matched element must carry the keyName attribute; a missing one gives a
                // null XmlAttribute and throws before anything is saved. string.Equals is ordinal
                // and case-sensitive.
                string key = node.Attributes[keyName].Value;
                if (key.Equals(keyText))
                {
                    isExist = true;
                    // Writing an existing attribute's Value keeps its position in the element. The
                    // else branch adds the attribute at the end.
                    XmlAttribute attr = node.Attributes[valueName];
                    if (attr != null)
                    {
                        attr.Value = valueText;
                    }
                    else
                    {
                        XmlElement element = (XmlElement)node;
                        element.SetAttribute(valueName, valueText);
                    }
                }
            }

            if (!isExist)
            {
                // Splits the path to get the new element's name and its parent path. For
                // "configuration/appSettings/add", arr is ["configuration","appSettings","add"],
                // nodeName becomes "add" and p_id becomes "configuration/appSettings". Split
                // always returns at least one item, so the length test is always true.
                string[] arr = nodeName.Split('/');
                nodeName = arr.Length > 0 ? arr[arr.Length - 1] : string.Empty;
                string p_id = string.Empty;//父结点名称
                // Rebuilds the parent path from all segments but the last, adding "/" only between
                // segments. A nodeName without any "/" leaves p_id empty, so inserting needs at
                // least two segments.
                for (int i = 0; i < arr.Length - 1; i++)
                {
                    string t = arr[i];
                    if (!string.IsNullOrEmpty(p_id))
                    {
                        t = "/" + t;
                    }
                    p_id += t;
                }
                // The new element is built in this document and appended as the parent's last
                // child, so new keys go after the existing ones.
                XmlElement newNode = doc.CreateElement(nodeName);
                newNode.SetAttribute(keyName, keyText);
                newNode.SetAttribute(valueName, valueText);

                XmlNode p_Node = doc.SelectSingleNode("//" + p_id);
                p_Node.AppendChild(newNode);
            }

            // Saves in both the update and the insert case, rewriting the whole file.
            doc.Save(xmlpath);
        }

        /// <summary>
        /// 获取节点的属性
        /// </summary>
        /// <param name="xmlpath"></param>
        /// <param name="nodeName"></param>
        /// <param name="keyName"></param>
        /// <param name="keyText"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public static string GetNodeAttribute(string xmlpath, string nodeName, string keyName, string keyText, string valueName)
        {
            // Read-side counterpart of the six-argument SaveNodeAttribute. It returns the
            // valueName attribute of the first element whose keyName attribute equals keyText.
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlpath);

            XmlNodeList nodeList = doc.SelectNodes("//" + nodeName);
            foreach (XmlNode node in nodeList)
            {
                // As in SaveNodeAttribute, an element without the keyName attribute throws here,
                // outside the try block.
                string key = node.Attributes[keyName].Value;
                if (key.Equals(keyText))
                {
                    // Attributes[valueName] is null when the matching element lacks that
                    // attribute. The catch turns the resulting exception into an empty string, and
                    // the method returns at the first key match without looking further.
                    try
                    {
                        return node.Attributes[valueName].Value;
                    }
                    catch
                    {
                        return string.Empty;
                    }
                }
            }
            // No element with that key gives an empty string, the same result as a missing value
            // attribute.
            return string.Empty;
        }


        /// <summary>
        /// 从Xml中移除节点
        /// </summary>
        /// <param name="xmlpath"></param>
        /// <param name="nodeName"></param>
        /// <param name="keyName"></param>
        /// <param name="keyText"></param>
        public static void RemoveNode(string xmlpath, string nodeName, string keyName, string keyText)
        {
            // Deletes every element matching nodeName whose keyName attribute equals keyText, then
            // saves.
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlpath);

            XmlNodeList nodeList = doc.SelectNodes("//" + nodeName);
            foreach (XmlNode node in nodeList.Cast<XmlNode>().ToList())
            {
                // A matched element without the keyName attribute throws outside the try, so
                // nothing is saved. Failures inside the try are swallowed, and the loop moves on.
                string key = node.Attributes[keyName].Value;
                if (key.Equals(keyText))
                {
                    try
                    {
                        // The loop runs over a copy of the lazily evaluated node list, so removing
                        // a node does not end it early. Every node with the matching key is
                        // removed.
                        node.ParentNode.RemoveChild(node);
                    }
                    catch
                    {
                        //ignore
                    }
                }
            }
            // The file is rewritten even when no node was removed.
            doc.Save(xmlpath);
        }

        /// <summary>
        /// 保存app.config中的/configuration/appSettings/add节点
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetAppConfig(string key, string value)
        {
            // The config file sits beside the executable with ".config" appended to its full name;
            // Tool.exe is paired with Tool.exe.config. The same path rule is used by every config
            // method below.
            string file = Application.ExecutablePath + ".config";
            // Upserts <add key=".." value=".."/>; a new key becomes the last child of
            // configuration/appSettings.
            SaveNodeAttribute(file, "configuration/appSettings/add", "key", key, "value", value);
            // ConfigurationManager caches sections. RefreshSection makes the next AppSettings read
            // go back to the file just written.
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 获取app.config中的/configuration/appSettings/add节点
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetAppConfig(string key)
        {
            string file = Application.ExecutablePath + ".config";
            // Reads the file directly rather than through ConfigurationManager, so it sees changes
            // at once. A missing key or value gives an empty string.
            return GetNodeAttribute(file, "configuration/appSettings/add", "key", key, "value");
        }


        /// <summary>
        /// 保存app.config中的/configuration/connectionStrings/add节点
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="dbname"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public static void SetSqlserverConnAppConfig(string ip, string dbname, string userName, string password)
        {
            string file = Application.ExecutablePath + ".config";
            // With ip "srv", dbname "Shop", userName "u" and password "p", this gives "Data
            // Source=srv;Initial Catalog=Shop;Persist Security Info=True;User ID=u;Password=p;".
            // Values are inserted as given.
            string connString = "Data Source=" + ip + ";Initial Catalog=" + dbname + ";Persist Security Info=True;User ID=" + userName + ";Password=" + password + ";";
            // Upserts the connectionStrings entry whose name attribute is "ConnectionString",
            // creating it when absent.
            SaveNodeAttribute(file, "configuration/connectionStrings/add", "name", "ConnectionString", "connectionString", connString);
            ConfigurationManager.RefreshSection("connectionStrings");
        }

        /// <summary>
        /// 获取app.config中的指定key的值
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static int GetValueINT(string keyName)
        {
            string file = Application.ExecutablePath + ".config";
            int returnVal = 0;

            // Uses the same lookup as GetAppConfig, so a missing key returns an empty string and
            // the method returns 0.
            string ret = GetNodeAttribute(file, "configuration/appSettings/add", "key", keyName, "value");
            if (!string.IsNullOrEmpty(ret))
            {
                returnVal = ConvertHelper.ConvertToIntWithMinValue(ret);
                // A converted result of int.MinValue is mapped to 0. Missing, empty and MinValue
                // results therefore all come back as 0.
                if (returnVal == int.MinValue)
                {
                    returnVal = 0;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// 获取App.config中的指定节点
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static XmlNode Get_XmlNode(string sectionName)
        {
            // Loads the config file and returns the first node matching sectionName. XmlNodeList's
            // indexer returns null for an index out of range, so no match gives null rather than
            // an exception.
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNodeList nodeList = xmlDoc.SelectNodes("//" + sectionName);
                return nodeList[0];
            }
            catch (Exception ex)
            {
                throw new Exception("获取指定名称节点【Get_XmlNode(string sectionName)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取App.config中的指定节点的节点列表
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static XmlNodeList Get_XmlNodeList(string sectionName)
        {
            // Returns the children of the first node matching sectionName. ChildNodes includes
            // comment nodes as well as elements.
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNodeList nodeList = xmlDoc.SelectNodes("//" + sectionName);
                // When nothing matches, node is null and ChildNodes throws, which the catch wraps.
                XmlNode node = nodeList[0];

                return node.ChildNodes;
            }
            catch (Exception ex)
            {
                throw new Exception("获取节点列表【Get_XmlNodeList(string sectionName)】失败！- " + ex.ToString());
            }
        }        

        /// <summary>
        /// 获得指定键列表
        /// </summary>
        /// <param name="sectionName">配置节名称</param>
        /// <param name="sectionTag">配置节标识，多文件情况下每个配置节会有不同的标识</param>
        /// <returns></returns>
        public static List<Cfg_Field_Define> Get_Cfg_Field_Define(string sectionName, ref string sectionTag)
        {
            // Reads the section's field definitions and, through the ref parameter, its "tag"
            // attribute.
            try
            {
                List<Cfg_Field_Define> returnVal = new List<Cfg_Field_Define>();

                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNodeList nodeList = xmlDoc.SelectNodes("//" + sectionName);
                XmlNode node = nodeList[0];

                // The list created above is replaced by the one built from the section node. An
                // empty match leaves node null, and the call throws.
                returnVal = Get_Cfg_Field_Define(node);
                XmlAttribute attr = node.Attributes["tag"];
                // Without a "tag" attribute, sectionTag keeps whatever value the caller passed in.
                if (attr != null)
                {
                    sectionTag = attr.Value;
                }

                return returnVal;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置列表表头定义【Get_Cfg_Field_Define(string sectionName,ref string sectionTag)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获得指定键列表
        /// </summary>
        /// <param name="node">配置节节点</param>
        /// <returns></returns>
        public static List<Cfg_Field_Define> Get_Cfg_Field_Define(XmlNode node)
        {
            // The first child node of the section is taken as the definition row. Each of its
            // children defines one field, named after its element name. The list keeps document
            // order, and Convert2Xml relies on that order by position.
            try
            {
                List<Cfg_Field_Define> returnVal = new List<Cfg_Field_Define>();

                foreach (XmlNode child_node in node.ChildNodes[0].ChildNodes)
                {
                    Cfg_Field_Define field = new Cfg_Field_Define();
                    field.name = child_node.Name;
                    XmlAttribute type = child_node.Attributes["type"];
                    // "type" and "width" are required. A missing attribute gives null and throws,
                    // a non-numeric value such as "10px" throws FormatException, and both are
                    // wrapped below. "12" gives 12.
                    field.type = Convert.ToInt32(type.Value);
                    XmlAttribute width = child_node.Attributes["width"];
                    field.width = Convert.ToInt32(width.Value);
                    XmlAttribute iskey = child_node.Attributes["iskey"];
                    // Optional flags are copied only when present; otherwise they keep whatever
                    // value a new Cfg_Field_Define holds.
                    if (iskey != null)
                    {
                        field.iskey = iskey.Value;
                    }
                    XmlAttribute isprimary = child_node.Attributes["isprimary"];
                    if (isprimary != null)
                    {
                        field.isprimary = isprimary.Value;
                    }
                    XmlAttribute emptyable = child_node.Attributes["emptyable"];
                    if (emptyable != null)
                    {
                        field.emptyable = emptyable.Value;
                    }
                    XmlAttribute viewable = child_node.Attributes["viewable"];
                    if (viewable != null)
                    {
                        field.viewable = viewable.Value;
                    }
                    XmlAttribute validate = child_node.Attributes["validate"];
                    if (validate != null)
                    {
                        field.validate = validate.Value;
                    }
                    else
                    {
                        // Unlike the other optional attributes, validate is set to "" when absent,
                        // so callers always get a string here.
                        field.validate = "";
                    }
                    XmlAttribute remark = child_node.Attributes["remark"];
                    if (remark != null)
                    {
                        field.remark = remark.Value;
                    }

                    returnVal.Add(field);
                }

                return returnVal;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置列表表头定义【Get_Cfg_Field_Define(XmlNode node)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 将App.config中指定节点转换为Cfg_Ds
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static Cfg_Ds Convert2Row(string sectionName)
        {
            // Builds the whole table for a section: the definitions from its first child, then one
            // Cfg_Row per remaining row element, with each field carrying its text and selected
            // definition data.
            try
            {
                Cfg_Ds returnVal = new Cfg_Ds();
                returnVal.HeaderList = new List<Cfg_Field_Define>();
                returnVal.RowList = new List<Cfg_Row>();

                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNodeList nodeList = xmlDoc.SelectNodes("//" + sectionName);
                XmlNode node = nodeList[0];


                //解析header
                returnVal.HeaderList = Get_Cfg_Field_Define(node);


                foreach (XmlNode row_node in node.ChildNodes)//<DB index="1">
                {
                    // Only an isdefine attribute equal to "是" excludes a child. Any other child,
                    // the definition row included when it lacks that flag, becomes a row.
                    XmlAttribute isDefineAttr = row_node.Attributes["isdefine"];
                    if (isDefineAttr != null && isDefineAttr.Value == "是")
                    {
                        continue;
                    }

                    Cfg_Row row = new Cfg_Row();
                    row.FieldList = new List<Cfg_Field>();

                    foreach (XmlNode child_node in row_node.ChildNodes)
                    {
                        Cfg_Field field = new Cfg_Field();

                        field.name = child_node.Name;
                        field.value = child_node.InnerText;

                        // Matches a field to its definition by element name, taking the first
                        // definition with that name. Only type, isprimary and iskey are copied;
                        // width, validate, viewable and the rest stay unset on Cfg_Field. A field
                        // with no definition keeps its defaults.
                        Cfg_Field_Define pattern = returnVal.HeaderList.Where(p => p.name == field.name).FirstOrDefault();
                        if (pattern != null)
                        {
                            field.type = pattern.type;
                            field.isprimary = pattern.isprimary;
                            field.iskey = pattern.iskey;
                        }

                        row.FieldList.Add(field);//<name>result-view</name>......
                    }

                    returnVal.RowList.Add(row);//一个<DB index="1">节点算一行
                }

                return returnVal;
            }
            catch (Exception ex)
            {
                throw new Exception("将指定配置节转换为行列表【Convert2Row(string sectionName)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取App.config中指定配置行节
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="primaryValue">配置行标识值primary</param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static XmlNode Get_Cfg_Row_Xml(string sectionName, string primaryValue, XmlDocument doc)
        {
            // Searches the caller's document instead of loading one, so the returned node belongs
            // to that document. Update and delete methods can then change it and save the same
            // document.
            try
            {
                string file = Application.ExecutablePath + ".config";

                XmlNodeList nodeList = doc.SelectNodes("//" + sectionName);
                XmlNode node = nodeList[0];

                List<Cfg_Field_Define> HeaderList = Get_Cfg_Field_Define(node);
                // The first definition flagged isprimary "是" names the key field. Without one, the
                // method throws, and the catch wraps it.
                Cfg_Field_Define primaryPattern = HeaderList.Where(p => p.isprimary == "是").FirstOrDefault();
                if (primaryPattern == null)
                {
                    throw new Exception("未配置主键！");
                }

                // Returns the first non-definition row that has a child named after the primary
                // field whose text equals primaryValue exactly. With primary field "name" and
                // primaryValue "result-view", <DB><name>result-view</name>…</DB> matches.
                foreach (XmlNode row_node in node.ChildNodes)//<DB index="1">
                {
                    XmlAttribute isDefineAttr = row_node.Attributes["isdefine"];
                    if (isDefineAttr != null && isDefineAttr.Value == "是")
                    {
                        continue;
                    }

                    foreach (XmlNode field_node in row_node.ChildNodes)//<name>result-view</name>......
                    {
                        if (field_node.Name == primaryPattern.name && field_node.InnerText == primaryValue)
                        {
                            return row_node;
                        }
                    }
                }

                // No matching row returns null, not an exception.
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置行节点【Get_Cfg_Row_Xml(string sectionName, string primaryValue, XmlDocument doc)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取配置行对象
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="primaryValue"></param>
        /// <returns></returns>
        public static Cfg_Row Get_Cfg_Row(string sectionName, string primaryValue)
        {
            // Loads the file and copies the matching row's fields as name and value pairs only.
            // Type and flags are not filled in, unlike Convert2Row.
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                Cfg_Row cfg_Row = new Cfg_Row();
                cfg_Row.FieldList = new List<Cfg_Field>();

                XmlNode node = Get_Cfg_Row_Xml(sectionName, primaryValue, xmlDoc);
                if (node != null)
                {
                    foreach (XmlNode child_node in node.ChildNodes)//<name>result-view</name>......
                    {
                        Cfg_Field field = new Cfg_Field();
                        field.name = child_node.Name;
                        field.value = child_node.InnerText;
                        cfg_Row.FieldList.Add(field);
                    }
                }

                // When no row matches, the result is a Cfg_Row with an empty FieldList rather than
                // null.
                return cfg_Row;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置行对象【Get_Cfg_Row(string sectionName,string primaryValue)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取配置行指定的字段值
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="primaryValue"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string Get_Cfg_Row_NodeVal(string sectionName, string primaryValue, string fieldName)
        {
            try
            {
                // A missing row and a missing field both end in an empty string. Errors from
                // Get_Cfg_Row arrive here already wrapped and are wrapped again.
                Cfg_Row cfg_Row = Get_Cfg_Row(sectionName, primaryValue);
                Cfg_Field field = cfg_Row.FieldList.Where(p => p.name == fieldName).FirstOrDefault();
                if (field != null)
                {
                    return field.value;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置行指定的字段值【Get_Cfg_Row_NodeVal(string sectionName, string primaryValue,string fieldName)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取配置行（针对单项配置节）
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static Cfg_Row Get_Cfg_Row_Single(string sectionName)
        {
            // Single-item sections hold one data row. This copies that row's child elements as
            // name and value pairs.
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                Cfg_Row cfg_Row = new Cfg_Row();

                XmlNode node = Get_Cfg_Row_Xml_Single(sectionName, xmlDoc);
                if (node != null)
                {
                    // Each child element gives one field: <AutoRunEnabled>true</AutoRunEnabled>
                    // becomes name "AutoRunEnabled", value "true".
                    foreach (XmlNode child_node in node.ChildNodes)//<AutoRunEnabled>true</AutoRunEnabled>
                    {
                        Cfg_Field field = new Cfg_Field();
                        field.name = child_node.Name;// "AutoRunEnabled"
                        field.value = child_node.InnerText;// "true"
                        cfg_Row.FieldList.Add(field);
                    }
                }

                return cfg_Row;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置行（针对单项配置节）【Get_Cfg_Row_Single(string sectionName)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取配置行节（针对单项配置节）
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static XmlNode Get_Cfg_Row_Xml_Single(string sectionName, XmlDocument doc)
        {
            try
            {
                XmlNodeList nodeList = doc.SelectNodes("//" + sectionName);
                XmlNode node = nodeList[0];
                // A single-item section must have exactly two child nodes: the definition row
                // first and the one data row second. Any other count, including an extra comment
                // node, returns null, which callers treat as "no row".
                if (node.ChildNodes.Count == 2)
                {
                    return node.ChildNodes[1];
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置行节点（针对单项配置节）【Get_Cfg_Row_Xml_Single(string sectionName, XmlDocument doc)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 修改配置行
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="primaryValue"></param>
        /// <param name="cfg_Row"></param>
        public static void Update_Cfg_Row(string sectionName, string primaryValue, Cfg_Row cfg_Row)
        {
            // Overwrites the stored row's field values from cfg_Row by matching element names,
            // then saves.
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNode node = Get_Cfg_Row_Xml(sectionName, primaryValue, xmlDoc);
                if (node != null)
                {
                    // Only elements that already exist in the stored row are written. Fields in
                    // cfg_Row with no matching element are ignored, and elements with no matching
                    // field keep their text. The row is found before updating, so the primary
                    // field's value itself may change.
                    foreach (XmlNode child_node in node.ChildNodes)
                    {
                        Cfg_Field field = cfg_Row.FieldList.Where(p => p.name == child_node.Name).FirstOrDefault();
                        if (field != null)
                        {
                            child_node.InnerText = field.value;
                        }
                    }
                }
                // Save runs even when no row matched, rewriting the file unchanged.
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                throw new Exception("修改配置行【Update_Cfg_Row(string sectionName,string primaryValue, Cfg_Row cfg_Row)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 修改配置行指定的字段值
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="primaryValue"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldVal"></param>
        public static void Update_Cfg_Row_Node(string sectionName, string primaryValue, string fieldName, string fieldVal)
        {
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNode node = Get_Cfg_Row_Xml(sectionName, primaryValue, xmlDoc);
                if (node != null)
                {
                    // Sets only the first child with that name, because of the break. A field name
                    // not present changes nothing, but the file is still saved.
                    foreach (XmlNode child_node in node.ChildNodes)
                    {
                        if (child_node.Name == fieldName)
                        {
                            child_node.InnerText = fieldVal;
                            break;
                        }
                    }
                }
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                throw new Exception("修改配置行指定的字段值【Update_Cfg_Row_Node(string sectionName, string primaryValue,string fieldName,string fieldVal)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 修改配置行（针对单项配置节）
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="cfg_Row"></param>
        public static void Update_Cfg_Row_Single(string sectionName, Cfg_Row cfg_Row)
        {
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                // Same element-name merge as Update_Cfg_Row, aimed at the single data row of a
                // two-child section. When that row is absent, nothing changes, but the file is
                // saved.
                XmlNode node = Get_Cfg_Row_Xml_Single(sectionName, xmlDoc);
                if (node != null)
                {
                    foreach (XmlNode child_node in node.ChildNodes)
                    {
                        Cfg_Field field = cfg_Row.FieldList.Where(p => p.name == child_node.Name).FirstOrDefault();
                        if (field != null)
                        {
                            child_node.InnerText = field.value;
                        }
                    }
                }
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                throw new Exception("修改配置行（针对单项配置节）【Update_Cfg_Row_Single(string sectionName, Cfg_Row cfg_Row)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 修改配置行中指定的字段（针对单项配置节）
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldVal"></param>
        public static void Update_Cfg_Row_Single_Node(string sectionName,string fieldName, string fieldVal)
        {
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNode node = Get_Cfg_Row_Xml_Single(sectionName, xmlDoc);
                if (node != null)
                {
                    // As in Update_Cfg_Row_Node, only the first child named fieldName is set.
                    foreach (XmlNode child_node in node.ChildNodes)
                    {
                        if (child_node.Name == fieldName)
                        {
                            child_node.InnerText = fieldVal;
                            break;
                        }
                    }
                }
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                throw new Exception("修改配置行中指定的字段（针对单项配置节）【Update_Cfg_Row_Single_Node(string sectionName,string fieldName,string fieldVal)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 删除指定配置行
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="primaryValue"></param>
        public static void Delete_Cfg_Row(string sectionName, string primaryValue)
        {
            try
            {
                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlNode node = Get_Cfg_Row_Xml(sectionName, primaryValue, xmlDoc);
                if (node != null)
                {
                    // The parent is found with the same query Get_Cfg_Row_Xml used, so the found
                    // row is its direct child and RemoveChild succeeds. Only that one row is
                    // removed, even if later rows share the primary value.
                    XmlNodeList nodeList = xmlDoc.SelectNodes("//" + sectionName);
                    XmlNode node_parent = nodeList[0];
                    if (node_parent != null)
                    {
                        node_parent.RemoveChild(node);
                    }
                }
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                throw new Exception("删除配置行【Delete_Cfg_Row(string sectionName, string primaryValue)】失败！- " + ex.ToString());
            }
        }
        
        /// <summary>
        /// 配置行是否已存在（标记为primary的字段唯一确定）
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="cfg_row"></param>
        /// <returns></returns>
        public static bool IsExistSamePrimary(string sectionName, Cfg_Row cfg_row, ref string primaryName)
        {
            try
            {
                // The incoming row must carry isprimary flags on its fields, as Convert2Row sets
                // them; rows from Get_Cfg_Row have none. Without a flagged field, primaryField is
                // null, and the comparison throws.
                Cfg_Field primaryField = cfg_row.FieldList.Where(p => p.isprimary == "是").FirstOrDefault();

                // Convert2Row reloads the file, so the check sees rows saved by earlier calls.
                Cfg_Ds ds = Convert2Row(sectionName);
                foreach (Cfg_Row row in ds.RowList)
                {
                    Cfg_Field temp_primaryField = row.FieldList.Where(p => p.isprimary == "是").FirstOrDefault();
                    // Stops at the first stored row whose primary value is equal and reports that
                    // field's name through primaryName. On false, primaryName is left as passed
                    // in.
                    if (temp_primaryField.value == primaryField.value)
                    {
                        primaryName = temp_primaryField.name;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("配置行是否已存在（标记为primary的字段唯一确定）【IsExistSamePrimary(string sectionName, Cfg_Row cfg_row)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 配置行是否已存在（通过标记为key的字段唯一确定）
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="cfg_row"></param>
        /// <returns></returns>
        public static bool IsExistSameKey(string sectionName, Cfg_Row cfg_row, ref string keyName)
        {
            try
            {
                // Key fields are compared by position, so the incoming row and each stored row
                // must list their iskey fields in the same order.
                List<Cfg_Field> keyFieldList = cfg_row.FieldList.Where(p => p.iskey == "是").ToList();

                bool isExist = false;
                Cfg_Ds ds = Convert2Row(sectionName);
                foreach (Cfg_Row row in ds.RowList)
                {
                    bool isSameRow = true;
                    List<Cfg_Field> temp_keyFieldList = row.FieldList.Where(p => p.iskey == "是").ToList();
                    // The loop runs over the stored row's key count. Stored keys ("a","b") against
                    // incoming ("a","c") differ at position 1, so that row is not the same. The
                    // incoming row needs at least as many key fields, or indexing throws.
                    for (int pos=0;pos<temp_keyFieldList.Count;pos++)
                    {
                        if (temp_keyFieldList[pos].value!=keyFieldList[pos].value)
                        {
                            isSameRow = false;
                            break;
                        }
                    }
                    if (isSameRow)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    return false;
                }

                // Appends the incoming key field names to keyName, comma separated. Empty keyName
                // with fields "host" and "db" gives "host,db"; a non-empty starting value is kept,
                // and the names follow after a comma.
                foreach (Cfg_Field keyField in keyFieldList)
                {
                    string split = "";
                    if (!string.IsNullOrEmpty(keyName))
                    {
                        split = ",";
                    }
                    keyName += split + keyField.name;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("配置行是否已存在（通过标记为key的字段唯一确定）【IsExistSameKey(string sectionName, Cfg_Row cfg_row)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 将指定数据源转换为xml
        /// </summary>
        /// <param name="sectionName"></param>
        /// <param name="cfg_row"></param>
        public static void Convert2Xml(string sectionName, Cfg_Row cfg_row)
        {
            // Appends cfg_row as a new row at the end of the section and saves. No duplicate check
            // is made here; IsExistSamePrimary and IsExistSameKey provide one.
            try
            {
                Cfg_Ds ds = new Cfg_Ds();
                ds.RowList = new List<Cfg_Row>();
                ds.RowList.Add(cfg_row);

                string file = Application.ExecutablePath + ".config";
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(file);

                XmlElement section_node = (XmlElement)xmlDoc.SelectSingleNode("//" + sectionName);

                ds.HeaderList = new List<Cfg_Field_Define>();
                // Replaces the list created on the line above with the section's definitions,
                // whose order drives the field loop below.
                ds.HeaderList = Get_Cfg_Field_Define(section_node);

                for (int row_pos = 0; row_pos < ds.RowList.Count; row_pos++)//逐一 追加
                {
                    // The new row element takes the name of the section's first child, so a
                    // definition row named DB produces a new <DB>. It carries no isdefine
                    // attribute, so readers treat it as data.
                    XmlNode row_node = xmlDoc.CreateNode(XmlNodeType.Element, section_node.FirstChild.Name, "");//<DB>
                    section_node.AppendChild(row_node);

                    Cfg_Row row = ds.RowList[row_pos];
                    for (int field_pos = 0; field_pos < ds.HeaderList.Count; field_pos++)
                    {
                        Cfg_Field_Define field_define = ds.HeaderList[field_pos];
                        XmlNode field_node = xmlDoc.CreateNode(XmlNodeType.Element, field_define.name, "");//<result-view>
                        // Values are taken by position, not by name. Definition i receives
                        // cfg_row.FieldList[i], so the row must list its fields in definition
                        // order, with at least as many entries.
                        field_node.InnerText = row.FieldList[field_pos].value;
                        row_node.AppendChild(field_node);
                    }
                } // << DB row_pos

                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                throw new Exception("将指定数据源转换为xml【Convert2Xml(string sectionName, Cfg_Row cfg_row)】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 获取配置节列表
        /// </summary>
        /// <returns></returns>
        public static List<Cfg_Section> Get_Cfg_Section_List()
        {
            // Lists every custom section named in configSections, with its tag, mode and test
            // attributes and its full table. The file is reloaded for each lookup.
            try
            {
                List<Cfg_Section> cfg_Section_List = new List<Cfg_Section>();

                XmlNodeList sectionList = Get_XmlNodeList("configSections");
                // Each configSections child's name attribute is used as the element name of the
                // section it declares.
                foreach (XmlNode sectionNode in sectionList)//configSections配置节里的子节点，这些子节点的定义了有哪些其他配置节节点
                {
                    Cfg_Section cfg_Section = new Cfg_Section();

                    XmlAttribute nameAttr = sectionNode.Attributes["name"];
                    if (nameAttr != null)
                    {
                        cfg_Section.Name = nameAttr.Value;
                    }

                    // The declared section is then looked up by that name anywhere in the file;
                    // the first match supplies the attributes.
                    XmlNode node = Get_XmlNode(cfg_Section.Name);//其他配置节定义节点
                    nameAttr = node.Attributes["tag"];
                    if (nameAttr != null)
                    {
                        cfg_Section.Tag = nameAttr.Value;
                    }
                    nameAttr = node.Attributes["mode"];
                    if (nameAttr != null)
                    {
                        cfg_Section.Mode = nameAttr.Value;
                    }
                    nameAttr = node.Attributes["test"];
                    if (nameAttr != null)
                    {
                        cfg_Section.Test = nameAttr.Value;
                    }

                    // Convert2Row loads the file again and builds the section's definitions and
                    // rows.
                    cfg_Section.Cfg_Ds = Convert2Row(cfg_Section.Name);

                    cfg_Section_List.Add(cfg_Section);
                }

                return cfg_Section_List;
            }
            catch (Exception ex)
            {
                throw new Exception("获取配置节列表【Get_Cfg_Section_List()】失败！- " + ex.ToString());
            }
        }

        /// <summary>
        /// 创建Sql Server连接字符串
        /// </summary>
        /// <param name="cfg_Row"></param>
        /// <returns></returns>
        public static string BuildSqlConnstring(Cfg_Row cfg_Row)
        {
            // Builds a connection string from the row's fields with the exact names "IP", "数据库名称",
            // "用户名" and "密码". Any missing field is left out instead of causing an error.
            string sql_ConnectString = "";
            Cfg_Field ip = cfg_Row.FieldList.Where(p => p.name == "IP").FirstOrDefault();
            if (ip != null)
            {
                sql_ConnectString += "Data Source=" + ip.value + ";";
            }
            Cfg_Field dbname = cfg_Row.FieldList.Where(p => p.name == "数据库名称").FirstOrDefault();
            if (dbname != null)
            {
                sql_ConnectString += "Initial Catalog=" + dbname.value + ";";
            }
            Cfg_Field userName = cfg_Row.FieldList.Where(p => p.name == "用户名").FirstOrDefault();
            if (userName != null)
            {
                sql_ConnectString += "User ID=" + userName.value + ";";
            }
            Cfg_Field password = cfg_Row.FieldList.Where(p => p.name == "密码").FirstOrDefault();
            if (password != null)
            {
                sql_ConnectString += "Password=" + password.value + ";";
            }
            // Always added last. With only IP "srv" and 数据库名称 "Shop" present, the result is "Data
            // Source=srv;Initial Catalog=Shop;Persist Security Info=True". The key order differs
            // from SetSqlserverConnAppConfig.
            sql_ConnectString += "Persist Security Info=True";

            return sql_ConnectString;
        }
    }
}
