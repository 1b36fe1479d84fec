/*
 * Shared fixtures for the tests. Fresh rebuilds the database file from the SQL script beside it.
 * Bo makes a business object bound to a context and logon, and Request builds a valid entity. Add
 * stores one entity through AddNew in its own committed transaction. Tests run one at a time
 * because every class rebuilds the same file.
 */
using System;
using System.IO;

using Dot.StreamObject;
using Ixlelin.UserPanel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UID02188A.Tests
{
    /// <summary>
    /// A fresh database at the default path (bin/App_Data/ixlelin.db), made from ixlelin.sql.
    /// </summary>
    public static class TestDb
    {
        public static string Fresh()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            string path = Path.Combine(dir, "ixlelin.db");
            // File.Delete does nothing when the file is missing, so the first run also works.
            File.Delete(path);
            new StreamContext(path).Execute(File.ReadAllText(Path.Combine(dir, "ixlelin.sql")));
            return path;
        }

        public static UID02188AM Bo(StreamContext trans, string logonId)
        {
            UID02188AM bo = new UID02188AM();
            bo.Trans = trans;
            // The live block is "DEMO-" plus the logon, the same value the page tests pass as
            // ZZLiveBlock.
            bo.ZZLiveBlock = "DEMO-" + logonId;
            bo.ZZLOGON_ID = logonId;
            // Initialize is called only after Trans, the block and the logon are set.
            bo.Initialize();
            return bo;
        }

        public static UID02188AE Request(string title, string uid = "UID02188A", string user = "ADMIN")
        {
            UID02188AE e = new UID02188AE();
            e.PMR_DATE = new DateTime(2026, 12, 1);
            e.UID_CODE = uid;
            e.PMR_TITLE = title;
            e.PMR_CONT = "content of " + title;
            e.PMR_USER = user;
            return e;
        }

        /// <summary>
        /// Stores a request as ADMIN through AddNew and commits; returns the issued number.
        /// </summary>
        public static string Add(string path, UID02188AE e)
        {
            StreamContext trans = new StreamContext(path);
            trans.Writeable = true;
            UID02188AE r = Bo(trans, "ADMIN").AddNew(e);
            // A refused add fails the test here, not at a later assertion.
            Assert.Empty(r.Exceptions);
            trans.Commit();
            trans.Close();
            return r.PMR_NO;
        }
    }
}
