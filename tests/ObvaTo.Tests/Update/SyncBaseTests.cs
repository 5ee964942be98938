/*
 * Runs the setup program's database update against a new PostgreSQL database for each test and
 * checks the result with CheckDatabaseVersion. RunSetupUpdate drives SyncBase.Sync over the
 * shipped table data, then writes Product.Version through XPO. OpenProvider and Check reopen the
 * database for each check. Tests set Db.Version back to an older value before an update to make it
 * run from that version. The database and the progress list belong to one test instance, and
 * Dispose drops the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Update;
using Xunit;

namespace ObvaTo.Tests.Update
{
    /// <summary>
    /// The database update as the setup program (the setup wizard's MainForm.WorkInstall) runs it: SyncBase.Sync, then the
    /// stored product version, then the check that every program makes before it opens the database.
    /// </summary>
    public class SyncBaseTests : IDisposable
    {
        /// <summary>The Data folder of the distribution: the table rows the install ships (ObvaTo.Update/install/Data).</summary>
        internal static string InstallDataPath => Path.Combine(AppContext.BaseDirectory, "install", "Data");

        /// <summary>
        /// One new database per test instance; xUnit builds the class anew for every test, so no
        /// test sees another's rows.
        /// </summary>
        private readonly TestDatabase db = new TestDatabase();
        /// <summary>
        /// Every percent reported during Sync, in order; the install test reads its maximum.
        /// </summary>
        private readonly List<int?> progress = new List<int?>();

        public SyncBaseTests()
        {
            // Called in the constructor, so it runs before every test of the class.
            InitHelperOfData.Init();
        }

        public void Dispose()
        {
            db.Dispose();
        }

        /// <summary>The calls of the setup program: SyncBase with its settings, then Product.Version.</summary>
        private void RunSetupUpdate(Version dataBaseVersion)
        {
            var progressInfo = new ProgressInfo();
            // The handler reads progressInfo.Percent at the time of each event and adds it to the
            // test's list.
            progressInfo.ProgressChanged += (s, e) => progress.Add(progressInfo.Percent);
            SyncBase sb = new SyncBase();
            // A null version means a blank database, so Install. Any version means Update from
            // that version, and then no backup is taken.
            sb.WorkType = dataBaseVersion == null ? SetupWorkType.Install : SetupWorkType.Update;
            sb.progressInfo = progressInfo;
            sb.DataSource = db.DataSource;
            sb.SqlIsSource = false;
            if (dataBaseVersion != null)
            {
                sb.MakeBackup = false;
            }
            SyncTask st = new SyncTask();
            // Sync takes its rows from the install Data folder copied beside the test binaries. It
            // moves the schema from DBVersionOld (null on install) to the version this build
            // expects.
            st.ProjectPath = InstallDataPath;
            st.DBVersionOld = dataBaseVersion;
            st.DBVersionNew = VspGlobal.DatabaseVersion;
            sb.Sync(st);

            // After Sync a separate XPO session writes Product.Version, adding the row when none
            // exists, as the setup program does.
            using (IVspProvider dbProvider = OpenProvider())
            using (IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, dbProvider))
            using (UnitOfWork uow = new UnitOfWork(dataLayer))
            {
                DbSystemProperty tmpAppVersion = uow.Query<DbSystemProperty>().FirstOrDefault(it => it.Name == "Product.Version")
                    ?? new DbSystemProperty(uow) { Name = "Product.Version" };
                tmpAppVersion.Value = VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2);
                uow.CommitChanges();
            }
        }

        private IVspProvider OpenProvider()
        {
            // SchemaAlreadyExists keeps XPO from creating tables, so a blank database stays blank
            // and Check can report it as empty.
            return (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(db.DataSource), AutoCreateOption.SchemaAlreadyExists, true);
        }

        private CheckDatabaseVersionResult Check()
        {
            // The provider is opened and disposed for each check, so each check reads the
            // committed state.
            using (IVspProvider provider = OpenProvider())
            {
                return CheckDatabaseVersion.Check(provider);
            }
        }

        private string StoredProperty(string name)
        {
            // The name goes in as the positional parameter $1 of TestDatabase.Scalar; a missing
            // row gives null.
            return (string)db.Scalar("SELECT \"Value\" FROM \"SystemProperty\" WHERE \"Name\" = $1", name);
        }

        [Fact]
        public void SyncBringsANewDatabaseToTheCurrentVersionAndTheCheckPasses()
        {
            // Before any sync the new database has no tables, and Check reports that as
            // BaseIsEmpty.
            Assert.Equal(CheckBaseVersionEnum.BaseIsEmpty, Check().CheckBaseStatus);

            RunSetupUpdate(null);

            var result = Check();
            // The check's error text becomes the assertion message.
            Assert.True(result.CheckBaseStatus == CheckBaseVersionEnum.BaseIsOK, result.ErrorText);
            // VspCompareTo returns 0 for equal versions.
            Assert.Equal(0, VspCommonHelper.VspCompareTo(VspGlobal.DatabaseVersion, result.DatabaseVersion));
            // Progress must reach 100, so the install ran to its end.
            Assert.Equal(100, progress.Max());
            Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM \"User\" WHERE \"Name\" = 'admin'"));
            // The device-type catalogue: one system row per type of EquipTypeHelper's catalogue, under its code and Guid.
            using (IVspProvider provider = OpenProvider())
            using (IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (UnitOfWork uow = new UnitOfWork(dataLayer))
            {
                var stored = uow.Query<DbEquipType>().ToArray();
                Assert.All(stored, it => Assert.True(it.IsSystem));
                // Each catalogue entry is mapped to code, Guid in D format and name. Both sides
                // are sorted by code, so the row order in the table does not matter.
                Assert.Equal(
                    EquipTypeHelper.EquipTypeMakers.Values.Select(it => ((int)it.Code, EquipTypeHelper.GetGuid(it.Code).ToString("D"), it.Name)).OrderBy(it => it.Item1),
                    stored.Select(it => (it.Code, it.Guid, it.Name)).OrderBy(it => it.Item1));
            }
        }

        [Fact]
        public void UpdateFromThePreviousVersionKeepsTheAdminAccountAndItsGroups()
        {
            RunSetupUpdate(null);
            // The admin password is changed and Db.Version is set back to 1.51.8. Check then
            // reports BaseVersionLess, and the update runs from that version.
            db.Execute("UPDATE \"User\" SET \"Password\" = 'changed' WHERE \"Name\" = 'admin'");
            db.Execute("UPDATE \"SystemProperty\" SET \"Value\" = '1.51.8' WHERE \"Name\" = 'Db.Version'");
            var before = Check();
            Assert.Equal(CheckBaseVersionEnum.BaseVersionLess, before.CheckBaseStatus);

            // The version Check read is passed in, as the setup program passes the one it found.
            RunSetupUpdate(before.DatabaseVersion);

            Assert.Equal(CheckBaseVersionEnum.BaseIsOK, Check().CheckBaseStatus);
            // The update leaves the admin row as edited and adds no second user. It also leaves
            // one group row per UserGroupEnum value but one.
            Assert.Equal("changed", db.Scalar("SELECT \"Password\" FROM \"User\" WHERE \"Name\" = 'admin'"));
            Assert.Equal(1L, db.Scalar("SELECT COUNT(*) FROM \"User\""));
            Assert.Equal((long)Enum.GetValues(typeof(UserGroupEnum)).Length - 1, db.Scalar("SELECT COUNT(*) FROM \"UserGroup\""));
        }

        [Fact]
        public void UpdateFrom1_48_5RenamesOnlyTheTablesOfTheOldDeviceType()
        {
            RunSetupUpdate(null);
            // Three tables of the device type are created: one plain, one with PRO and one with
            // LITE in the name. After the update from 1.48.5 only the plain one is expected
            // renamed, to Table_TSRV_044_PRO_Natural_Hour.
            db.Execute("CREATE TABLE \"Table_TSRV_044_Natural_Hour\" (\"Id\" int PRIMARY KEY)");
            db.Execute("CREATE TABLE \"Table_TSRV_044_PRO_Natural_Day\" (\"Id\" int PRIMARY KEY)");
            db.Execute("CREATE TABLE \"Table_TSRV_044_LITE_Natural_Hour\" (\"Id\" int PRIMARY KEY)");
            db.Execute("UPDATE \"SystemProperty\" SET \"Value\" = '1.48.5' WHERE \"Name\" = 'Db.Version'");

            RunSetupUpdate(new Version(1, 48, 5));

            Assert.Equal(
                new[] { "Table_TSRV_044_LITE_Natural_Hour", "Table_TSRV_044_PRO_Natural_Day", "Table_TSRV_044_PRO_Natural_Hour" },
                ((string)db.Scalar("SELECT string_agg(table_name, ',' ORDER BY table_name) FROM information_schema.tables WHERE table_schema = 'public' AND table_name LIKE 'Table\\_TSRV\\_044\\_%'")).Split(','));
        }

        /// <summary>
        /// A table data file as ScriptManager.CreateData writes a row: each value under its column's type, binary values as hex
        /// text in the element; SyncBase loads it with DataBaseTable.LoadData and sets each value on a member of that type.
        /// </summary>
        [Fact]
        public void TableDataFileGivesEachValueTheTypeItWasWrittenWith()
        {
            // 5000000000 does not fit in an int, so it tells a long from an int; the decimal,
            // short and int are checked the same way. Each Type attribute holds the type's full
            // name.
            var written = new (string Name, object Value)[] { ("Id", 5000000000L), ("Guid", Guid.NewGuid()), ("Price", 12.5m), ("Code", (short)7), ("Code2", 3) };
            var xRow = new XElement("Row", written.Select(it => new XElement("Value",
                new XAttribute("Name", it.Name), new XAttribute("Type", it.Value.GetType()), new XAttribute("Value", it.Value))));
            // Binary data is written as hex text in a CDATA child rather than in a Value
            // attribute.
            xRow.Add(new XElement("Value", new XAttribute("Name", "Data"), new XAttribute("Type", typeof(byte[])),
                new XCData(StreamHelper.ToHexString(new byte[] { 0x0A, 0xFF }))));
            // A unique temp folder per run, deleted with its content in finally.
            var dir = Path.Combine(Path.GetTempPath(), "obvato-dbtd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                new XElement("DatabaseTableData", new XAttribute("TableName", "Sample"), new XAttribute("CopyMode", DataCopyModeEnum.All),
                    new XAttribute("OnlyIsSystem", false), xRow).Save(Path.Combine(dir, "Sample.dbtd"));

                // LoadFromFile reads Sample.dbtd from the folder; exactly one row must come back.
                var row = Assert.Single(DataBaseTable.LoadFromFile(dir, "Sample").Rows);

                foreach (var it in written)
                    Assert.Equal(it.Value, row.Values[it.Name]);
                Assert.Equal(new byte[] { 0x0A, 0xFF }, row.Values["Data"]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AFailingPatchReportsItsErrorAndLeavesTheStoredVersion()
        {
            RunSetupUpdate(null);
            // Patch 1.51.3 widens GroupConnection.UsbDevice; without the table it cannot run.
            db.Execute("DROP TABLE \"GroupConnection\" CASCADE");
            // With Db.Version at 1.51.2 the update must run patch 1.51.3, which fails on the
            // dropped table.
            db.Execute("UPDATE \"SystemProperty\" SET \"Value\" = '1.51.2' WHERE \"Name\" = 'Db.Version'");

            // ThrowsAny accepts any exception type; its full text must name the table.
            var error = Assert.ThrowsAny<Exception>(() => RunSetupUpdate(new Version(1, 51, 2)));

            Assert.Contains("GroupConnection", error.ToString());
            // The stored version stays at 1.51.2 after the failed patch.
            Assert.Equal("1.51.2", StoredProperty("Db.Version"));
            var result = Check();
            // Check then reports BaseUpdate rather than BaseIsOK.
            Assert.Equal(CheckBaseVersionEnum.BaseUpdate, result.CheckBaseStatus);
        }
    }
}
