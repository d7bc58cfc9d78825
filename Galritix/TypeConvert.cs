/*
 * Maps between .NET values and provider type codes in two directions: from a runtime value to an
 * OleDb, generic DbType, MySQL or SQL Server parameter type, and from a database type name or code
 * to the name of a C# type, given as text. A last helper turns a value into a SQL literal string,
 * using GetDbType to decide whether to quote it. Value-based mappings compare the exact runtime
 * type name, so only the listed types are recognised and anything else takes each method's
 * fallback. All members are static and keep no state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;

namespace Galritix
{
    public class TypeConvert
    {
        public static OleDbType ChangeToAccessType(object value)
        {
            // null has no runtime type, so it is answered before GetType; here it becomes
            // VarWChar, while an unlisted type such as long or decimal falls to OleDbType.Empty.
            if (value == null)
                return OleDbType.VarWChar;

            Type t = value.GetType();

            switch (t.ToString())
            {
                case "System.Int32":
                    return OleDbType.Integer;
                case "System.String":
                    return OleDbType.VarWChar;
                case "System.DateTime":
                    return OleDbType.Date;
                case "System.Double":
                    return OleDbType.Double;
                case "System.Guid":
                    return OleDbType.Guid;
            }

            return OleDbType.Empty;
        }

        public static DbType GetDbType(object value)
        {
            if (value == null)
                return DbType.String;

            Type t = value.GetType();

            switch (t.ToString())
            {
                case "System.Int32":
                    return DbType.Int32;
                case "System.String":
                    return DbType.String;
                case "System.DateTime":
                    // DateTime is mapped to DbType.String, not a date type, so date values are
                    // typed as text; a Guid, by contrast, keeps DbType.Guid.
                    return DbType.String;
                case "System.Double":
                    return DbType.Double;
                case "System.Guid":
                    return DbType.Guid;
                // Bitmap is recognised by its type name only, so this file needs no System.Drawing
                // reference; unlisted types such as long, decimal or bool fall through to String.
                // Example: 3.5 gives "System.Double" and so Double, while 3.5m gives String.
                case "System.Drawing.Bitmap":
                    return DbType.Binary;
            }

            return DbType.String;
        }

        public static MySqlDbType GetMysqlDbType(object value)
        {
            // Same shape as GetDbType, except that DateTime maps to MySqlDbType.DateTime and a
            // Bitmap to MediumBlob; null and unlisted types become String.
            if (value == null)
                return MySqlDbType.String;

            Type t = value.GetType();

            switch (t.ToString())
            {
                case "System.Int32":
                    return MySqlDbType.Int32;
                case "System.String":
                    return MySqlDbType.String;
                case "System.DateTime":
                    return MySqlDbType.DateTime;
                case "System.Double":
                    return MySqlDbType.Double;
                case "System.Guid":
                    return MySqlDbType.Guid;
                case "System.Drawing.Bitmap":
                    return MySqlDbType.MediumBlob;
            }

            return MySqlDbType.String;
        }

        public static string GetAccessDbType(int type)
        {
            // Walks every OleDbType value and returns the enum name whose numeric value equals
            // type; a code that matches none gives an empty string. Example:
            // (int)OleDbType.Integer returns "Integer".
            foreach (int val in Enum.GetValues(typeof(OleDbType)))
            {
                string name = Enum.GetName(typeof(OleDbType), val);
                if (val == type)
                    return name;
            }
            return string.Empty;
        }

        public static string GetAccessCSharpType(int type)
        {
            string dbtype = GetAccessDbType(type);

            string csharptype = string.Empty;
            // The enum name is lower-cased before matching, so "Integer" matches "integer". There
            // is no default branch: an unlisted name, or the empty string from an unknown code,
            // yields "" rather than "string".
            switch (dbtype.ToLower())
            {
                case "integer":
                    csharptype = "int";
                    break;
                case "date":
                    csharptype = "DateTime";
                    break;
                case "boolean":
                    csharptype = "bool";
                    break;
                case "numeric":
                    csharptype = "double";
                    break;
                case "double":
                    csharptype = "double";
                    break;
                case "varwchar":
                    csharptype = "string";
                    break;
                case "wchar":
                    csharptype = "string";
                    break;
                case "longvarwchar":
                    csharptype = "string";
                    break;
                case "unsignedtinyint":
                    csharptype = "byte";
                    break;
                case "guid":
                    csharptype = "Guid";
                    break;
                case "longvarbinary":
                    csharptype = "byte[]";
                    break;
                case "single":
                    csharptype = "Single";
                    break;
                case "smallint":
                    csharptype = "int";
                    break;
                case "binary":
                    csharptype = "byte[]";
                    break;
            }
            return csharptype;
        }

        public static string GetSqlserverCSharpType(string type)
        {
            string csharptype = string.Empty;
            // Type names are lower-cased first, so "NVarChar" and "nvarchar" both give "string"; a
            // null type throws at ToLower. Results mix keywords and full names (e.g. "int" next to
            // "System.Byte[]"), and callers receive them as text.
            switch (type.ToLower())
            {
                case "int":
                    csharptype = "int";
                    break;
                case "text":
                    csharptype = "string";
                    break;
                case "bigint":
                    csharptype = "long";
                    break;
                case "binary":
                    csharptype = "System.Byte[]";
                    break;
                case "bit":
                    csharptype = "bool";
                    break;
                case "char":
                    csharptype = "string";
                    break;
                case "datetime":
                    csharptype = "DateTime";
                    break;
                // decimal and numeric become "double" here, while money and smallmoney become
                // "System.Decimal".
                case "decimal":
                    csharptype = "double";
                    break;
                case "float":
                    csharptype = "double";
                    break;
                case "image":
                    csharptype = "System.Byte[]";
                    break;
                case "money":
                    csharptype = "System.Decimal";
                    break;
                case "nchar":
                    csharptype = "string";
                    break;
                case "ntext":
                    csharptype = "string";
                    break;
                case "numeric":
                    csharptype = "double";
                    break;
                case "nvarchar":
                    csharptype = "string";
                    break;
                case "real":
                    csharptype = "System.Single";
                    break;
                case "smalldatetime":
                    csharptype = "DateTime";
                    break;
                case "smallint":
                    csharptype = "int";
                    break;
                case "smallmoney":
                    csharptype = "System.Decimal";
                    break;
                case "timestamp":
                    csharptype = "System.Byte[]";
                    break;
                case "tinyint":
                    csharptype = "System.Byte";
                    break;
                case "uniqueidentifier":
                    csharptype = "System.Guid";
                    break;
                case "varbinary":
                    csharptype = "System.Byte[]";
                    break;
                case "varchar":
                    csharptype = "string";
                    break;
                case "variant":
                    csharptype = "Object";
                    break;
                // Any name not listed, such as "xml" or "date", falls back to "string".
                default:
                    csharptype = "string";
                    break;
            }
            return csharptype;
        }

        public static SqlDbType ChangeToSqlserverType(object value)
        {
            // null and unlisted types map to VarChar; a Double is typed as SqlDbType.Decimal
            // rather than Float.
            if (value == null)
                return SqlDbType.VarChar;

            Type t = value.GetType();

            switch (t.ToString())
            {
                case "System.Int32":
                    return SqlDbType.Int;
                case "System.String":
                    return SqlDbType.VarChar;
                case "System.DateTime":
                    return SqlDbType.DateTime;
                case "System.Double":
                    return SqlDbType.Decimal;
                case "System.Guid":
                    return SqlDbType.UniqueIdentifier;
                case "System.Drawing.Bitmap":
                    return SqlDbType.Image;
            }
            return SqlDbType.VarChar;
        }

        public static string GetOracleCSharpType(string type)
        {
            string csharptype = string.Empty;
            // Lower-casing lets "VARCHAR2" match "varchar2"; every numeric Oracle type except
            // integer maps to "double", and date and timestamp both map to "DateTime". Unlisted
            // names default to "string".
            switch (type.ToLower())
            {
                case "char":
                    csharptype = "string";
                    break;
                case "nchar":
                    csharptype = "string";
                    break;
                case "varchar":
                    csharptype = "string";
                    break;
                case "varchar2":
                    csharptype = "string";
                    break;
                case "nvarchar2":
                    csharptype = "string";
                    break;
                case "raw":
                    csharptype = "byte[]";
                    break;
                case "long":
                    csharptype = "string";
                    break;
                case "clob":
                    csharptype = "string";
                    break;
                case "nclob":
                    csharptype = "string";
                    break;
                case "number":
                    csharptype = "double";
                    break;
                case "integer":
                    csharptype = "int";
                    break;
                case "binary_float":
                    csharptype = "double";
                    break;
                case "binary_double":
                    csharptype = "double";
                    break;
                case "float":
                    csharptype = "double";
                    break;
                case "real":
                    csharptype = "double";
                    break;
                case "decimal":
                    csharptype = "double";
                    break;
                case "date":
                    csharptype = "DateTime";
                    break;
                case "timestamp":
                    csharptype = "DateTime";
                    break;
                default:
                    csharptype = "string";
                    break;
            }
            return csharptype;
        }

        /// <summary>
        /// Renders a value as SQL literal text for splicing into a statement: null becomes the
        /// unquoted keyword null, numbers are written bare and everything else is quoted.
        /// </summary>
        public static string GetRealVal(object valObj)
        {
            if (valObj == null)
            {
                return "null";
            }
            else
            {
                DbType dbType = GetDbType(valObj);

                // Only Int32 and Double come back numeric from GetDbType, so only they are written
                // bare; every other value, including long, DateTime and Guid, goes through
                // ToString() and is wrapped in single quotes with each embedded quote doubled,
                // e.g. it's becomes 'it''s'. DateTime text therefore follows the current culture.
                if (dbType == DbType.Int32 || dbType == DbType.Double)
                {
                    // Invariant culture keeps the decimal point fixed, so 3.5 becomes "3.5" even
                    // where the current culture would write "3,5".
                    return Convert.ToString(valObj, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                    return "'" + valObj.ToString().Replace("'", "''") + "'";
            }
        }
    }
}
