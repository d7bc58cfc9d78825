/*
 * Generates C# source text from a live database schema. The constructor builds a connection string
 * from DbInfo, makes a BaseDbContext on it and loads TableList through its Object, and both
 * generators read that list. CreateDbContextClass writes a context class with one Logic field per
 * selected table, and CreateTableClass writes an entity class with one property per column.
 * ContextTbls limits which tables enter the context class. Both generators rewrite TableName
 * entries in TableList in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dornelor;

namespace Galritix
{
    public class DataClassMapper
    {
        public BaseDbContext BaseDbContext = new BaseDbContext();
        public DbInfo DbInfo = new DbInfo();
        public List<TableClass> TableList = new List<TableClass>();
        /// <summary>
        /// Comma-separated zero-based indexes into TableList, e.g. "0,2" picks the first and third
        /// tables; empty keeps all of them.
        /// </summary>
        public String ContextTbls = String.Empty;

        public DataClassMapper(DbInfo dbInfo)
        {
            // DbInfo.DatabaseType is a lower-case string such as "mysql"; an unknown value yields
            // an empty connection string.
            this.BaseDbContext = new BaseDbContext(CreateConnString(dbInfo));
            this.DbInfo = dbInfo;            
            // The table list is loaded once here, so later schema changes are seen only by a new
            // mapper.
            this.TableList = this.BaseDbContext.Object.GetDbTableListByConnString(dbInfo.DatabaseName, dbInfo.DatabaseType);
        }

        /// <summary>
        /// 创建连接字符串
        /// </summary>
        /// <param name="dbInfo"></param>
        /// <returns></returns>
        public string CreateConnString(DbInfo dbInfo)
        {
            // Cases are exact lower-case matches, so "MySQL" falls to default. For access and
            // sqlite the IP field is put in as Data Source, which for these providers names the
            // database file.
            switch (dbInfo.DatabaseType)
            {
                case "mysql": return "Database='" + dbInfo.DatabaseName + "';Data Source='" + dbInfo.IP + "';User Id='" + dbInfo.UserName + "';Password='" + dbInfo.Password + "';charset='utf8';pooling=true;";
                case "access": return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbInfo.IP;
                case "sqlite": return "Data Source=" + dbInfo.IP + ";Version=3";
                case "sqlserver": return "Data Source=" + dbInfo.IP + ";Initial Catalog=" + dbInfo.DatabaseName + ";Persist Security Info=True;User ID=" + dbInfo.UserName + ";Password=" + dbInfo.Password;
                case "oracle": return "Data Source=" + dbInfo.IP + ";User Id=" + dbInfo.UserName + ";Password=" + dbInfo.Password + ";";
                default: return String.Empty;
            }
        }

        /// <summary>
        /// 创建数据库上下文类
        /// </summary>
        /// <returns></returns>
        public string CreateDbContextClass()
        {
            string strDatabaseType = "";
            // Maps the lower-case names to the DatabaseType member names written into the
            // generated code; an unknown name leaves the string empty, so the output reads
            // "DatabaseType.".
            switch (DbInfo.DatabaseType)
            {
                case "mysql": strDatabaseType = "Mysql"; break;
                // access maps to OLEDB, which DBHandlerFactory serves with the Access manager.
                case "access": strDatabaseType = "OLEDB"; break;
                case "sqlite": strDatabaseType = "SQLite"; break;
                case "sqlserver": strDatabaseType = "SqlServer"; break;
                case "oracle": strDatabaseType = "Oracle"; break;
            }
            string strContent = string.Empty;
            strContent += "using System;\r\n";
            strContent += "using System.Collections.Generic;\r\n";
            strContent += "using System.Linq;\r\n";
            strContent += "using System.Text;\r\n";
            strContent += "using Dornelor;\r\n";
            strContent += "using Galritix;\r\n";
            strContent += "using Model;\r\n";
            strContent += "\r\n";
            // The class name is StringHelper.FirstLetterUpper of the database name plus
            // "_DbContext", and the generated class derives from BaseDbContext.
            strContent += "public class " + StringHelper.FirstLetterUpper(DbInfo.DatabaseName) + "_DbContext : BaseDbContext\r\n";
            strContent += "{\r\n";
            int i = 0;
            foreach (TableClass t in TableList)
            {
                // i counts every table, selected or not, so ContextTbls indexes refer to positions
                // in the full list. Both sides are wrapped in commas: "0,2" becomes ",0,2," and
                // matches ",0," and ",2,", while "1" never matches inside "11".
                if (String.IsNullOrEmpty(ContextTbls) || ("," + ContextTbls + ",").IndexOf("," + i + ",") > -1)
                {
                    // This rewrites TableName in TableList itself; the later loops use the
                    // rewritten names when they refer to the generated fields.
                    t.TableName = StringHelper.FirstLetterUpper(t.TableName);
                    strContent += "/// <summary>\r\n";
                    strContent += "/// " + t.TableCNName + "逻辑对象\r\n";
                    strContent += "/// </summary>\r\n";
                    // Each generated field mirrors BaseDbContext.Object: a Logic for that entity
                    // type, named after the table.
                    strContent += "public readonly Logic<" + t.TableName + "> " + t.TableName + " = new Logic<" + t.TableName + ">();\r\n";
                }
                i++;
            }
            strContent += "/// <summary>\r\n";
            strContent += "/// 默认构造方法\r\n";
            strContent += "/// </summary>\r\n";
            strContent += "public " + StringHelper.FirstLetterUpper(DbInfo.DatabaseName) + "_DbContext()\r\n";
            strContent += "{\r\n";
            strContent += "}\r\n";
            strContent += "/// <summary>\r\n";
            strContent += "/// 全局数据库上下文构造方法\r\n";
            strContent += "/// </summary>\r\n";
            strContent += "/// <param name=\"connectionString\">数据库连接字符串</param>\r\n";
            strContent += "public " + StringHelper.FirstLetterUpper(DbInfo.DatabaseName) + "_DbContext(string connectionString)\r\n";
            strContent += "{\r\n";
            strContent += "    this.Object.ConnectionString = connectionString;\r\n";
            // The generated string constructor gives Object and each selected table's Logic the
            // same connection string and type.
            strContent += "    this.Object.DatabaseType = DatabaseType." + strDatabaseType + ";\r\n";
            // The selection test is repeated so the constructor only touches fields that were
            // generated.
            i = 0;
            foreach (TableClass t in TableList)
            {
                if (String.IsNullOrEmpty(ContextTbls) || ("," + ContextTbls + ",").IndexOf("," + i + ",") > -1)
                {
                    strContent += "    this." + t.TableName + ".ConnectionString = connectionString;\r\n";
                    strContent += "    this." + t.TableName + ".DatabaseType = DatabaseType." + strDatabaseType + ";\r\n";
                }
                i++;
            }
            strContent += "}\r\n";
            strContent += "/// <summary>\r\n";
            strContent += "/// 创建所有系统表\r\n";
            strContent += "/// </summary>\r\n";
            strContent += "/// <returns></returns>\r\n";
            strContent += "public ExecuteResult CreateTable()\r\n";
            strContent += "{\r\n";
            strContent += "ExecuteResult er = new ExecuteResult();\r\n";
            i = 0;
            foreach (TableClass t in TableList)
            {
                if (String.IsNullOrEmpty(ContextTbls) || ("," + ContextTbls + ",").IndexOf("," + i + ",") > -1)
                {
                    // The generated CreateTable stops at the first failure and returns it; with no
                    // tables selected it returns a fresh ExecuteResult.
                    strContent += "er = " + t.TableName + ".CreateTable();\r\n";
                    strContent += "if (!er.Success) return er;\r\n";
                }
                i++;
            }
            strContent += "return er;\r\n";
            strContent += "}\r\n";
            strContent += "}\r\n";

            return strContent;
        }

        /// <summary>
        /// 根据表名创建表类
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string CreateTableClass(string tableName)
        {
            // Columns are read from the database for this table on every call.
            List<FieldClass> fieldList = BaseDbContext.Object.GetTblFieldListByConnString(DbInfo.DatabaseName, DbInfo.DatabaseType, tableName);
            string tableCnName = tableName;

            string strContent = string.Empty;
            strContent += "using System;\r\n";
            strContent += "using System.Collections.Generic;\r\n";
            strContent += "using System.Linq;\r\n";
            strContent += "using System.Text;\r\n";
            strContent += "using System.Data;\r\n";
            strContent += "using Dornelor;\r\n";
            strContent += "\r\n";

            // The match is case-insensitive, so "orders" finds "Orders". Names of the tables
            // passed over before the match are upper-cased too. With no match, the comment falls
            // back to tableName.
            foreach (TableClass tbl in TableList)
            {
                tbl.TableName = StringHelper.FirstLetterUpper(tbl.TableName);
                if (tbl.TableName.ToLower().Equals(tableName.ToLower()))
                {
                    tableCnName = tbl.TableCNName;
                    break;
                }
            }
            strContent += "namespace Model\r\n";
            strContent += "{\r\n";
            strContent += "/// <summary>\r\n";
            strContent += "/// " + tableCnName + "\r\n";
            // The generation time is written in the current culture's date format.
            strContent += "/// " + DateTime.Now + "\r\n";

            // With more than one key column the warning goes into the doc comment, yet each key
            // column still gets its own [DbKey].
            int keyNum = fieldList.Count(p => p.IsPrimaryKey == true);
            if (keyNum > 1)
            {
                strContent += "/// 注：此实体包含多个主键属性[DbKey]，请在对应数据表增加一个组合的字段，再生成实体代码。\r\n";
                strContent += "/// 此版本Fdb只支持单字段主键。\r\n";
                strContent += "/// 然后在实体代码中手动给组合的字段属性加上[DbKey]特性。\r\n";
            }
            strContent += "/// </summary>\r\n";
            // The class name is tableName exactly as passed, not upper-cased.
            strContent += "public class " + tableName + "\r\n";
            strContent += "{\r\n";
            string keyCode;
            foreach (FieldClass fc in fieldList)
            {
                strContent += "/// <summary>\r\n";
                strContent += "/// " + fc.FieldCNName + "\r\n";
                strContent += "/// </summary>\r\n";
                if (fc.IsPrimaryKey)
                {
                    keyCode = "[DbKey]\r\n";
                    // Only an Oracle decimal key gets the sequence form, named "SEQ_" plus the
                    // table name; every other key gets plain [DbKey].
                    if (this.DbInfo.DatabaseType.ToLower().Equals("oracle"))
                    {
                        if (fc.FieldTypeName.Equals("decimal"))
                        {
                            keyCode = "[DbKey(\"SEQ_"+tableName+"\",true)] //描述部分对应的是oracle序列，第二参数为true代表代码级别填充主键，false代表由数据表自动填充主键，如触发器完成填充。此处可自行修改！\r\n";
                        }
                    }
                    strContent += keyCode;
                }
                // FieldTypeName is copied verbatim as the C# property type.
                strContent += "public " + fc.FieldTypeName + " " + fc.FieldName + " { get; set; }\r\n";
            }
            strContent += "}\r\n";
            strContent += "}\r\n";
            return strContent;
        }

    }
}
