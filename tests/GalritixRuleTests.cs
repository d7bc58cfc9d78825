/*
 * Checks the Galritix handlers through methods that work on objects alone: BuildWhere,
 * BuildParams, CreateContentValues, Fetch of a DataRow and GetRowNum. No test here opens a
 * connection. The tests pin how Plan's values choose WHERE clauses and parameters and how unset
 * values are written per backend. They also pin how DataRow cells convert to typed properties, how
 * catalogue type names map to C# type names, and which handler the factory returns for each
 * DatabaseType.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Dornelor;
using Galritix;
using Model;
using Xunit;

namespace Tests
{
    public class GalritixRuleTests
    {
        private static DBHandler<Plan> Handler(DatabaseType type)
        {
            // Each call builds a new handler for Plan; the factory can return null, as ODBC shows
            // below.
            return DBHandlerFactory.GetHandler<Plan>("Data Source=unused", type);
        }

        [Fact]
        public void WhereAndParamsFollowTheEntityMarkers()
        {
            DBHandler<Plan> h = Handler(DatabaseType.Mysql);
            // ID 0, PID -10000 and CONTENT "%%" are left out. Plain values become equality tests
            // joined by and, and the values holding % become like tests grouped in one or clause.
            // BuildParams lists the like parameters first.
            Plan example = new Plan { ID = 0, PLANTYPE = "工作", PLANNAME = "%报%", CONTENT = "%%", PLANSTATUS = 2, PID = -10000, CONTENT2 = "%a" };
            Assert.Equal("PLANTYPE=@PLANTYPE and PLANSTATUS=@PLANSTATUS and (PLANNAME like @PLANNAME or  CONTENT2 like @CONTENT2)", h.BuildWhere(example));
            Assert.Equal(new[] { "PLANNAME", "CONTENT2", "PLANTYPE", "PLANSTATUS" }, h.BuildParams(example).Keys.Cast<string>().ToArray());
            Assert.Equal("ID=@ID", h.BuildWhere(new Plan { ID = 7 }));
            // An ID beyond int range still yields the ID clause and keeps its long value as the
            // parameter.
            Assert.Equal("ID=@ID", h.BuildWhere(new Plan { ID = 3000000000 }));
            Assert.Equal(3000000000L, h.BuildParams(new Plan { ID = 3000000000 })["ID"]);
            // On null the two results differ: an empty clause, but a null parameter table.
            Assert.Equal(string.Empty, h.BuildWhere(null));
            Assert.Null(h.BuildParams(null));
        }

        [Fact]
        public void ContentValuesSendMinValueAsNullAndLeaveNullOut()
        {
            // ID is present though unset, and PID at int.MinValue and ADDTIME at DateTime.MinValue
            // are sent as null. Every property left unset is absent from the table.
            NHashtable ht = Handler(DatabaseType.Mysql).CreateContentValues(new Plan { PLANNAME = "n", PID = int.MinValue, ADDTIME = DateTime.MinValue });
            Assert.Equal(new[] { "ID", "PID", "PLANNAME", "ADDTIME" }, ht.Keys.Cast<string>().ToArray());
            Assert.Null(ht["PID"]);
            Assert.Null(ht["ADDTIME"]);
            // SQLite gets dates as yyyy-MM-dd HH:mm:ss text, and its unset EDITTIME is an empty
            // string instead of being left out as on MySQL.
            NHashtable lite = Handler(DatabaseType.SQLite).CreateContentValues(new Plan { ADDTIME = new DateTime(2026, 3, 4, 5, 6, 7) });
            Assert.Equal("2026-03-04 05:06:07", lite["ADDTIME"]);
            Assert.Equal(string.Empty, lite["EDITTIME"]);
            Assert.Equal(3000000000L, Handler(DatabaseType.Mysql).CreateContentValues(new Plan { ID = 3000000000 })["ID"]);
        }

        [Fact]
        public void FetchDataRowConvertsColumnValues()
        {
            // Every column is typed object and starts as DBNull, so Fetch must convert from
            // string, long and bool as well as from DBNull.
            DataTable dt = new DataTable();
            foreach (var p in typeof(Plan).GetProperties()) dt.Columns.Add(p.Name, typeof(object));
            DataRow dr = dt.NewRow();
            foreach (DataColumn c in dt.Columns) dr[c] = DBNull.Value;
            dr["ID"] = "12";
            dr["PID"] = 3L;
            dr["STARTTIME"] = "2026-05-06 07:08:09";
            dr["ENDTIME"] = "";
            dr["ISLABEL"] = true;
            // The string "12" becomes long 12 and 3L becomes int 3. Date text becomes a DateTime
            // and empty text a null date, DBNull gives an empty PLANNAME and a null PLANSTATUS,
            // and true becomes 1.
            Plan p0 = Handler(DatabaseType.SQLite).Fetch(dr);
            Assert.Equal(12L, p0.ID);
            Assert.Equal(3, p0.PID);
            Assert.Equal(new DateTime(2026, 5, 6, 7, 8, 9), p0.STARTTIME);
            Assert.Null(p0.ENDTIME);
            Assert.Equal(string.Empty, p0.PLANNAME);
            Assert.Null(p0.PLANSTATUS);
            Assert.Equal(1, p0.ISLABEL);
            Assert.Null(Handler(DatabaseType.SQLite).Fetch((DataRow)null));

            DataTable blobs = new DataTable();
            blobs.Columns.Add("DATA", typeof(byte[]));
            blobs.Rows.Add(new object[] { new byte[] { 1, 2 } });
            // A byte[] column is carried into a byte[] property with its contents unchanged.
            Assert.Equal(new byte[] { 1, 2 }, DBHandlerFactory.GetHandler<Affix>("Data Source=unused", DatabaseType.SQLite).Fetch(blobs.Rows[0]).DATA);
        }

        public class Affix
        {
            public byte[] DATA { get; set; }
        }

        [Fact]
        public void CatalogueTypesMapToCSharpTypesThatHoldTheValues()
        {
            // timestamp maps to the CLR name System.Byte[] and raw to the keyword byte[]; both
            // name a byte array.
            Assert.Equal("long", TypeConvert.GetSqlserverCSharpType("bigint"));
            Assert.Equal("bool", TypeConvert.GetSqlserverCSharpType("bit"));
            Assert.Equal("System.Byte[]", TypeConvert.GetSqlserverCSharpType("timestamp"));
            Assert.Equal("byte[]", TypeConvert.GetOracleCSharpType("raw"));
            // de-DE writes decimals with a comma, so the expected 1.5 shows GetRealVal ignores the
            // thread culture; finally restores the culture for later tests.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("1.5", TypeConvert.GetRealVal(1.5));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RowNumbersAndDatabaseTypeNames()
        {
            DBHandler<Plan> h = Handler(DatabaseType.SQLite);
            PagedQuery q = new PagedQuery { PageIndex = 2, PageSize = 10 };
            // Page 2 of size 10 starts at (2-1)*10 = 10. A numeric second argument is added (10+3
            // = 13), and a non-number falls back to 10.
            Assert.Equal(13, h.GetRowNum(q, 3));
            Assert.Equal(10, h.GetRowNum(q, "x"));
            Logic<Plan> logic = new Logic<Plan>();
            // Only the exact lower-case names match; mixed-case SQLite and null both give
            // DatabaseType.NO.
            Assert.Equal(DatabaseType.Mysql, logic.Get_DatabaseType("mysql"));
            Assert.Equal(DatabaseType.SQLite, logic.Get_DatabaseType("sqlite"));
            Assert.Equal(DatabaseType.NO, logic.Get_DatabaseType("SQLite"));
            Assert.Equal(DatabaseType.NO, logic.Get_DatabaseType(null));
            Assert.Equal("Galritix.SqlServer", Handler(DatabaseType.SqlServer).GetType().Namespace);
            Assert.Equal("Galritix.Access", Handler(DatabaseType.OLEDB).GetType().Namespace);
            Assert.Null(Handler(DatabaseType.ODBC));
        }
    }
}
