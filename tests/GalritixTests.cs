/*
 * Runs the same database tests on each backend through the abstract DbJobTests. The base class
 * holds the tests, and each subclass supplies a Logic<Plan>, the database name used in catalogue
 * queries, a DbInfo for the class mapper, a raw connection and a second connection string. SQLite
 * uses a new empty file per test instance. MySQL reads its connection string from GALRITIX_MYSQL,
 * and its tests fail when that is unset. Each test drops and re-creates the tables it writes, so
 * none depends on what an earlier test left behind.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using Microsoft.CSharp;
using System.Linq;
using Dornelor;
using Galritix;
using Model;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests
{
    /// <summary>The database job, run the same way over each backend the program reaches.</summary>
    public abstract class DbJobTests
    {
        /// <summary>
        /// Called at the start of each test; the other Logic instances copy its ConnectionString
        /// and DatabaseType.
        /// </summary>
        protected abstract Logic<Plan> PlanLogic();
        protected abstract string DbName { get; }
        /// <summary>
        /// Connection details DataClassMapper uses to read the schema.
        /// </summary>
        protected abstract DbInfo Info();
        protected abstract DbConnection NewConnection();
        /// <summary>
        /// Points at a different database from PlanLogic's, to show that running SQL there does not
        /// move the handler off its own database.
        /// </summary>
        protected abstract string OtherConnectionString();

        public class Reading
        {
            /// <summary>
            /// READINGID is filled in by the test itself (7), and VALUE is a nullable double so
            /// that fractions can be checked.
            /// </summary>
            [DbKey("", true)]
            public long READINGID { get; set; }
            public double? VALUE { get; set; }
        }

        [Fact]
        public void MapperGeneratesCompilableClassesForTheSchema()
        {
            Logic<Plan> plans = PlanLogic();
            plans.ExecuteSQLWithResult("drop table if exists Plan");
            plans.CreateTable();
            DataClassMapper mapper = new DataClassMapper(Info());
            // ContextTbls takes the index of the Plan table in TableList as a string, so the
            // generated context includes that table; the name is matched ignoring case.
            mapper.ContextTbls = mapper.TableList.FindIndex(t => t.TableName.Equals("Plan", StringComparison.OrdinalIgnoreCase)).ToString();
            string[] sources = { mapper.CreateTableClass("Plan"), mapper.CreateDbContextClass() };

            // Compiled in memory against the framework assemblies plus those holding ExecuteResult
            // and BaseDbContext, so a type in the generated code from anywhere else fails the
            // build; compiler errors become the assertion message.
            CompilerParameters options = new CompilerParameters { GenerateInMemory = true };
            options.ReferencedAssemblies.Add("System.dll");
            options.ReferencedAssemblies.Add("System.Core.dll");
            options.ReferencedAssemblies.Add("System.Data.dll");
            options.ReferencedAssemblies.Add(typeof(ExecuteResult).Assembly.Location);
            options.ReferencedAssemblies.Add(typeof(BaseDbContext).Assembly.Location);
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options, sources);
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>().Select(e => e.ToString())));

            // The generated entity must carry exactly Plan's property names, compared upper-cased
            // and sorted, and mark ID with DbKey. The context must derive from BaseDbContext and
            // have a field named after the entity.
            Type entity = compiled.CompiledAssembly.GetTypes().Single(t => t.Name.Equals("Plan", StringComparison.OrdinalIgnoreCase));
            Assert.Equal(typeof(Plan).GetProperties().Select(p => p.Name.ToUpper()).OrderBy(n => n), entity.GetProperties().Select(p => p.Name.ToUpper()).OrderBy(n => n));
            Assert.NotNull(entity.GetProperty("ID").GetCustomAttributes(typeof(DbKeyAttribute), false).SingleOrDefault());
            Type context = compiled.CompiledAssembly.GetTypes().Single(t => t.Name.EndsWith("_DbContext"));
            Assert.True(typeof(BaseDbContext).IsAssignableFrom(context));
            Assert.NotNull(context.GetField(entity.Name));
        }

        [Fact]
        public void EntityRoundTripThroughLogic()
        {
            Logic<Plan> plans = PlanLogic();
            plans.ExecuteSQLWithResult("drop table if exists Plan");
            // CreateTable builds the table from Plan's properties, and its ResultString explains a
            // failure.
            ExecuteResult created = plans.CreateTable();
            Assert.True(created.Success, created.ResultString);

            ExecuteResult a = plans.Insert(new Plan { PLANNAME = "写报告", PLANTYPE = "工作", PLANSTATUS = 1, ADDTIME = new DateTime(2026, 1, 2) });
            ExecuteResult b = plans.Insert(new Plan { PLANNAME = "买菜", PLANTYPE = "生活", PLANSTATUS = 2 });
            Assert.True(a.Success && b.Success, a.ResultString + b.ResultString);
            // Insert reports the new row's ID, and the second insert gets a larger one.
            Assert.True(a.ID > 0 && b.ID > a.ID);

            Plan first = plans.Fetch(a.ID);
            Assert.Equal("写报告", first.PLANNAME);
            Assert.Equal(new DateTime(2026, 1, 2), first.ADDTIME);
            // A date set on insert comes back as written, and one never set comes back null.
            Assert.Null(first.EDITTIME);

            first.PLANSTATUS = 3;
            Assert.True(plans.Update(first).Success);
            Assert.Equal(3, plans.Fetch(a.ID).PLANSTATUS);

            // WriteToDb inserts when ID is unset and updates when it is set. The update of b sets
            // only CONTENT and leaves PLANNAME as it was.
            Assert.True(plans.WriteToDb(new Plan { PLANNAME = "跑步", PLANTYPE = "生活", PLANSTATUS = 1 }).IsAdd);
            Assert.False(plans.WriteToDb(new Plan { ID = b.ID, CONTENT = "牛奶" }).IsAdd);
            Plan second = plans.Fetch(b.ID);
            Assert.Equal("牛奶", second.CONTENT);
            Assert.Equal("买菜", second.PLANNAME);

            Assert.Equal(3, plans.FetchList().Count);
            // Queries take either raw SQL with an NHashtable of named parameters or an example
            // Plan turned into a WHERE, optionally with an extra condition; the %-wrapped name
            // becomes a like match.
            Assert.Equal("跑步", plans.Fetch("select * from Plan where PLANNAME=@n", new NHashtable { { "n", "跑步" } }).PLANNAME);
            Assert.Equal(2, plans.FetchList("select * from Plan where PLANTYPE=@t", new NHashtable { { "t", "生活" } }).Count);
            Assert.Equal(2, plans.FetchList(new Plan { PLANTYPE = "生活" }).Count);
            Assert.Single(plans.FetchList(new Plan { PLANTYPE = "生活", PLANNAME = "%跑%" }));
            Assert.Single(plans.FetchList(new Plan { PLANTYPE = "生活" }, "PLANSTATUS=1"));
            Assert.Equal("写报告", plans.Fetch(new Plan { PLANSTATUS = 3 }).PLANNAME);
            Assert.Equal(2, plans.FetchCount(new Plan { PLANTYPE = "生活" }));
            Assert.Equal(3, plans.FetchCount("select count(*) from Plan", null));

            // Three rows sorted by ID, page 2 of size 2: rows 3 to 4, so only the third insert.
            PagedQuery page = new PagedQuery { PageIndex = 2, PageSize = 2, SortClause = "ID asc" };
            List<Plan> paged = plans.FetchPageList(new Plan(), page);
            Assert.Single(paged);
            Assert.Equal("跑步", paged[0].PLANNAME);
            // The page holds up to 10 rows, so the paged count equals the plain count of 2.
            Assert.Equal(2, plans.FetchCount(new Plan { PLANTYPE = "生活" }, new PagedQuery { PageIndex = 1, PageSize = 10 }));

            // DbName is the file path for SQLite and the schema name for MySQL. The listed fields
            // must match Plan's properties one to one, with ID as primary key.
            Assert.Contains(plans.GetDbTableList(DbName), t => t.TableName.Equals("Plan", StringComparison.OrdinalIgnoreCase));
            List<FieldClass> fields = plans.GetTblFieldList(DbName, "Plan");
            Assert.Equal(typeof(Plan).GetProperties().Length, fields.Count);
            Assert.True(fields.Single(f => f.FieldName == "ID").IsPrimaryKey);
            Assert.Equal(3, plans.FetchDataTable("select * from Plan").Rows.Count);

            Assert.True(plans.Delete(a.ID).Success);
            // Delete takes either an ID or an example whose set fields form the WHERE, like the
            // fetch methods.
            Assert.True(plans.Delete(new Plan { PLANNAME = "跑步" }).Success);
            Assert.Equal("买菜", plans.FetchList().Single().PLANNAME);
            // A failing statement comes back as Success false instead of an exception.
            Assert.False(plans.ExecuteSQLWithResult("select * from NoSuchTable").Success);
        }

        [Fact]
        public void WorkHandedATransactionRollsBackWithIt()
        {
            Logic<Plan> plans = PlanLogic();
            plans.ExecuteSQLWithResult("drop table if exists Plan");
            plans.CreateTable();
            // The test owns this connection and transaction. InsertWithTrans and
            // ExecuteSQLWithTrans run on tx, so the rollback undoes both and the table is empty
            // afterwards.
            using (DbConnection conn = NewConnection())
            {
                conn.Open();
                DbTransaction tx = conn.BeginTransaction();
                ExecuteResult added = plans.InsertWithTrans(new Plan { PLANNAME = "撤销" }, tx);
                Assert.True(added.Success && added.ID > 0, added.ResultString);
                Assert.True(plans.ExecuteSQLWithTrans("update Plan set PLANSTATUS=2", tx).Success);
                tx.Rollback();
            }
            Assert.Empty(plans.FetchList());
        }

        [Fact]
        public void HandlerKeepsItsTableAndDatabaseAfterOtherCalls()
        {
            Logic<Plan> plans = PlanLogic();
            plans.ExecuteSQLWithResult("drop table if exists Plan");
            plans.ExecuteSQLWithResult("drop table if exists Other");
            plans.CreateTable();
            Assert.True(plans.CreateTable("Other").Success);
            // Built straight from the factory with the same settings. Reading another table and
            // running SQL on another database must not change the table or database that the later
            // Insert uses.
            DBHandler<Plan> handler = DBHandlerFactory.GetHandler<Plan>(plans.ConnectionString, plans.DatabaseType);
            Assert.Empty(handler.GetDataTable(new PagedQuery { TableName = "Other", PageIndex = 1, PageSize = 10, SortClause = "ID" }).Rows);
            Assert.True(handler.ExecuteSQLWithConn(OtherConnectionString(), "select 1").Success);
            ExecuteResult added = handler.Insert(new Plan { PLANNAME = "原表" });
            Assert.True(added.Success, added.ResultString);
            Assert.Equal("原表", plans.FetchList().Single().PLANNAME);
        }

        [Fact]
        public void EntityWithItsOwnKeyKeepsFractionsAndIsDeletedByThatKey()
        {
            Logic<Plan> plans = PlanLogic();
            // Built directly, copying the connection settings from the Plan logic.
            Logic<Reading> readings = new Logic<Reading> { ConnectionString = plans.ConnectionString, DatabaseType = plans.DatabaseType };
            readings.ExecuteSQLWithResult("drop table if exists Reading");
            Assert.True(readings.CreateTable().Success);
            // Fetch and Delete by 7 must find the row through READINGID, and 1.25 coming back
            // shows the VALUE column keeps fractions.
            Assert.True(readings.Insert(new Reading { READINGID = 7, VALUE = 1.25 }).Success);
            Assert.Equal(1.25, readings.Fetch(7).VALUE);
            Assert.True(readings.Delete(7).Success);
            Assert.Empty(readings.FetchList());
        }

        [Fact]
        public void BizFlowViewGivesRecordsWithoutFlowTheFlowCode()
        {
            Logic<Plan> plans = PlanLogic();
            // The view goes first because it is built on these tables.
            plans.ExecuteSQLWithResult("drop view if exists PlanFlow");
            plans.ExecuteSQLWithResult("drop table if exists WF_Current");
            plans.ExecuteSQLWithResult("drop table if exists Plan");
            plans.CreateTable();
            // WF_Current is created by hand and left empty, so the Plan row has no flow record and
            // the view must supply F1 as its FlowCode.
            plans.ExecuteSQLWithResult("create table WF_Current(FlowCode varchar(50), BizRecordId int, BizRecordState int, BizRecordState_Text varchar(200), CurrentNodeLevel int, ActorId int, ActorName varchar(50), BizRecordGuid varchar(50))");
            plans.Insert(new Plan { PLANNAME = "审批" });
            ExecuteResult view = plans.CreateBizFlowView("F1", "PlanFlow", "ID", "select * from Plan");
            Assert.True(view.Success, view.ResultString);
            Assert.Equal("F1", plans.FetchDataTable("select FlowCode from PlanFlow").Rows[0][0]);
        }
    }

    public class SqliteDbJobTests : DbJobTests
    {
        /// <summary>
        /// An empty file under a new name on each call, so each test instance and each
        /// OtherConnectionString call get their own database.
        /// </summary>
        public static string NewDbFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "galritix_" + Guid.NewGuid().ToString("N") + ".db");
            File.WriteAllBytes(file, new byte[0]);
            return file;
        }

        /// <summary>
        /// A field initializer, so every test gets its own file through xUnit's per-test instance.
        /// </summary>
        private readonly string _file = NewDbFile();
        protected override string DbName { get { return _file; } }
        protected override DbInfo Info()
        {
            // For SQLite the IP field carries the file path.
            return new DbInfo { DatabaseType = "sqlite", DatabaseName = "galritix", IP = _file };
        }
        protected override Logic<Plan> PlanLogic()
        {
            // SQLite reaches Logic<Plan> through Callano_DbContext's Plan member.
            return new Callano_DbContext("Data Source=" + _file + ";Version=3").Plan;
        }
        protected override DbConnection NewConnection()
        {
            return new SQLiteConnection("Data Source=" + _file + ";Version=3");
        }
        protected override string OtherConnectionString()
        {
            return "Data Source=" + NewDbFile() + ";Version=3";
        }
    }

    public class MariaDbJobTests : DbJobTests
    {
        public static string ConnectionString
        {
            // Null when the variable is unset; PlanLogic turns that into a failed assertion.
            get { return Environment.GetEnvironmentVariable("GALRITIX_MYSQL"); }
        }

        protected override string DbName { get { return "galritix"; } }
        protected override DbInfo Info()
        {
            // Fixed values independent of GALRITIX_MYSQL; together with DbName they assume a
            // galritix database on the local server reachable with these credentials.
            return new DbInfo { DatabaseType = "mysql", DatabaseName = "galritix", IP = "127.0.0.1", UserName = "galritix", Password = "galritix" };
        }
        protected override Logic<Plan> PlanLogic()
        {
            Assert.False(string.IsNullOrEmpty(ConnectionString), "GALRITIX_MYSQL is not set (.ci/run sets it)");
            // DatabaseType is set before FetchDbLogic, so the returned Logic carries Mysql.
            BaseDbContext context = new BaseDbContext(ConnectionString);
            context.DatabaseType = DatabaseType.Mysql;
            return context.FetchDbLogic<Plan>();
        }
        protected override DbConnection NewConnection()
        {
            return new MySqlConnection(ConnectionString);
        }
        protected override string OtherConnectionString()
        {
            // Same server and credentials, with information_schema as the database.
            return new MySqlConnectionStringBuilder(ConnectionString) { Database = "information_schema" }.ConnectionString;
        }

        /// <summary>
        /// The VALUE column that CreateTable makes must be reported by the catalogue as double?, so
        /// a class generated from the schema keeps a nullable double.
        /// </summary>
        [Fact]
        public void DoubleColumnThatCreateTableMakesReadsBackAsNullableDouble()
        {
            Logic<Plan> plans = PlanLogic();
            Logic<Reading> readings = new Logic<Reading> { ConnectionString = plans.ConnectionString, DatabaseType = plans.DatabaseType };
            readings.ExecuteSQLWithResult("drop table if exists Reading");
            Assert.True(readings.CreateTable().Success);
            Assert.Equal("double?", readings.GetTblFieldList(DbName, "Reading").Single(f => f.FieldName == "VALUE").FieldTypeName);
        }
    }
}
