/*
 * Tests UID02188AM directly against a rebuilt database. Each test seeds rows through TestDb, then
 * calls AddNew, Default, Retrieves, Update, Delete or Search through Run. Run opens a writeable
 * StreamContext, passes an initialized business object for the given logon to the call, then
 * commits and closes. Results are checked on the returned entity, whose exception list Codes
 * flattens. They are also checked with new contexts that query the tables after the commit.
 */
using System;
using System.Linq;

using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Xunit;

namespace UID02188A.Tests
{
    /// <summary>
    /// UID02188AM as the page joins it: a writeable context, Initialize, the call, Commit.
    /// </summary>
    public class BusinessTests
    {
        /// <summary>
        /// Rebuilt for every test, because xUnit creates a new class instance per test. Every test
        /// class uses this same file, which is why the assembly disables parallel runs.
        /// </summary>
        private string _Db = TestDb.Fresh();

        private T Run<T>(string logonId, Func<UID02188AM, T> call)
        {
            StreamContext trans = new StreamContext(_Db);
            trans.Writeable = true;
            // Writeable is set before the business object is made. The call runs inside that
            // single context's transaction.
            T result = call(TestDb.Bo(trans, logonId));
            // Commit must come before Close to keep what the call wrote.
            // A_rolled_back_save_spends_no_number shows that Close without Commit keeps neither
            // the row nor the spent number.
            trans.Commit();
            trans.Close();
            return result;
        }

        private UID02188AE Retrieve(string code, UID02188AE e, string logonId = "ADMIN", XEventArgs args = null)
        {
            // Callers pass their own args when they need lookup data in args.Data; otherwise a
            // fresh one carries only the move name.
            args = args ?? new XEventArgs();
            args.UDEF_CODE = code;
            return Run(logonId, bo => bo.Retrieves(args, e));
        }

        private static string Codes(UID02188AE e)
        {
            // Joins "Name:Logistic" pairs in list order, so a test can assert both the set and the
            // order of the exceptions in one string. An empty list gives "".
            return string.Join(",", e.Exceptions.Select(x => x.Name + ":" + x.Logistic));
        }

        [Fact]
        public void AddNew_issues_the_next_number_and_stores_the_row()
        {
            UID02188AE first = Run("ADMIN", bo => bo.AddNew(TestDb.Request("one")));
            // Each AddNew runs in its own committed transaction. The second number therefore
            // follows the first: LAST_NO going from 1 to 2, padded to nine digits after PMR, gives
            // PMR000000002.
            UID02188AE second = Run("ADMIN", bo => bo.AddNew(TestDb.Request("two")));

            Assert.Equal("PMR000000001", first.PMR_NO);
            Assert.Equal("PMR000000002", second.PMR_NO);
            Assert.Equal("Program modification request", first.UID_NAME01);
            Assert.Equal("Administrator", first.USER_NAME01);
            // Read on a new context after Run has committed. ZCHG_DATE is still empty on insert;
            // the Update test shows it being filled.
            var row = new StreamContext(_Db).Query("SELECT * FROM ZUPMRTBM WHERE PMR_NO = @p0", "PMR000000001")[0];
            Assert.Equal("one", row["PMR_TITLE"]);
            Assert.Equal("2026-12-01 00:00:00", row["PMR_DATE"]);
            Assert.Equal("ADMIN", row["ZADD_USER"]);
            Assert.Equal("90", row["ZSECURITY_RIGHT"]);
            Assert.Equal("", row["ZCHG_DATE"]);
        }

        [Fact]
        public void AddNew_refuses_missing_and_unknown_values_and_a_user_without_the_right()
        {
            UID02188AE empty = new UID02188AE();
            empty.UID_CODE = "NOPROG";
            empty.PMR_USER = "NOBODY";
            // The expected string fixes the order of the checks. The three missing values come
            // first, then the failed lookups of the program code and the user.
            Assert.Equal("PMR_DATE:DataMiss,PMR_TITLE:DataMiss,PMR_CONT:DataMiss,UID_CODE:DataNotFd,PMR_USER:DataNotFd",
                Codes(Run("ADMIN", bo => bo.AddNew(empty))));
            // The exception is named by the program code, not by a field, when the logon lacks the
            // add right.
            Assert.Equal("UID02188A:NotAddnewRight", Codes(Run("GUEST", bo => bo.AddNew(TestDb.Request("guest")))));

            Assert.Empty(new StreamContext(_Db).Query("SELECT PMR_NO FROM ZUPMRTBM"));
            // Both runs committed, yet the series counter is still 0. A refused AddNew therefore
            // leaves no row and no spent number.
            Assert.Equal("0", new StreamContext(_Db).Query("SELECT LAST_NO FROM ZZKEYLIB")[0]["LAST_NO"]);
        }

        [Fact]
        public void A_rolled_back_save_spends_no_number()
        {
            StreamContext trans = new StreamContext(_Db);
            trans.Writeable = true;
            TestDb.Bo(trans, "ADMIN").AddNew(TestDb.Request("lost"));
            // Closed without Commit, so the insert and the advance of the key series are both
            // dropped.
            trans.Close();

            // The next committed save still receives the first number.
            Assert.Equal("PMR000000001", TestDb.Add(_Db, TestDb.Request("kept")));
        }

        [Fact]
        public void Default_keeps_a_field_that_has_a_value()
        {
            UID02188AE typed = new UID02188AE();
            typed.PMR_STATUS = "DONE";
            typed.PMR_USER = "GUEST";
            // Default keeps the typed PMR_STATUS, fills the user name from the typed PMR_USER, and
            // sets the date to today.
            typed = Run("ADMIN", bo => bo.Default(typed));
            Assert.Equal("DONE", typed.PMR_STATUS);
            Assert.Equal("Guest user", typed.USER_NAME01);
            Assert.Equal(DateTime.Today, typed.PMR_DATE);
        }

        [Fact]
        public void Retrieves_reports_no_rows_and_keeps_browsing_inside_a_program()
        {
            // On an empty table a move reports DataBlank against PMR_NO instead of returning an
            // entity.
            Assert.Equal("PMR_NO:DataBlank", Codes(Retrieve("LAST", new UID02188AE())));
            TestDb.Add(_Db, TestDb.Request("one"));
            TestDb.Add(_Db, TestDb.Request("two", "UID02604A"));
            TestDb.Add(_Db, TestDb.Request("three"));

            // The entity names program UID02188A, so NEXT from 1 skips number 2, which belongs to
            // UID02604A, and lands on 3.
            Assert.Equal("PMR000000003", Retrieve("NEXT", new UID02188AE { PMR_NO = "PMR000000001", UID_CODE = "UID02188A" }).PMR_NO);
            // With no program set, ACTIVETAB loads number 2 itself, along with its status text and
            // program name.
            UID02188AE e = Retrieve("ACTIVETAB", new UID02188AE { PMR_NO = "PMR000000002" });
            Assert.Equal("Verified", e.DATA_STATUS_CODE);
            Assert.Equal("Program unit", e.UID_NAME01);
            // Starting from number 3, CANCEL answers PMR000000001.
            Assert.Equal("PMR000000001", Retrieve("CANCEL", new UID02188AE { PMR_NO = "PMR000000003" }).PMR_NO);
        }

        [Fact]
        public void ZZOrderByAsc_NO_turns_the_moves_round()
        {
            TestDb.Add(_Db, TestDb.Request("one"));
            TestDb.Add(_Db, TestDb.Request("two"));
            // With the setting at NO the order is reversed. FIRST gives the highest number, NEXT
            // goes down, and PREV from the highest reports DataBOF.
            new StreamContext(_Db).Execute("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZOrderByAsc'");

            Assert.Equal("PMR000000002", Retrieve("FIRST", new UID02188AE()).PMR_NO);
            Assert.Equal("PMR000000001", Retrieve("NEXT", new UID02188AE { PMR_NO = "PMR000000002" }).PMR_NO);
            Assert.Equal("PMR_NO:DataBOF", Codes(Retrieve("PREV", new UID02188AE { PMR_NO = "PMR000000002" })));
        }

        [Fact]
        public void Lookup_on_several_columns_takes_any_of_them_within_the_program()
        {
            TestDb.Add(_Db, TestDb.Request("alpha"));
            TestDb.Add(_Db, TestDb.Request("beta", "UID02604A"));
            XEventArgs args = new XEventArgs();
            args.Data["ZUPMRTBM.PMR_TITLE"] = "nothing like it";
            // One key uses the TABLE.COLUMN form and the other the bare name, the two forms
            // AddXWhereClause accepts. The title value matches nothing, but "of" matches every
            // row's "content of ..." text.
            args.Data["PMR_CONT"] = "of";

            // One matching column is enough, and the program on the entity narrows the result to
            // the UID02604A row.
            Assert.Equal("PMR000000002", Retrieve("LOOKUP", new UID02188AE { UID_CODE = "UID02604A" }, "ADMIN", args).PMR_NO);
            // A program with no requests finds nothing, so DATA_STATUS_CODE stays empty.
            Assert.Equal("", Retrieve("LOOKUP", new UID02188AE { UID_CODE = "UID01001A" }, "ADMIN", args).DATA_STATUS_CODE);
        }

        [Fact]
        public void Rows_outside_the_users_data_rights_are_not_seen()
        {
            TestDb.Add(_Db, TestDb.Request("one"));
            StreamContext db = new StreamContext(_Db);
            db.Execute("INSERT INTO ZZDATARIGHT (TABLE_NAME, LOGON_ID, SECURITY_CODE1) VALUES ('ZNUSERTM', 'ADMIN', 'HQ')");
            XEventArgs args = new XEventArgs { UDEF_CODE = "FIRST" };
            // The inner FIRST's result becomes the entity of the outer FIRST, so both a fresh move
            // and a move from a loaded entity are checked. The right row for ZNUSERTM must not
            // make either call fail.
            Assert.Empty(Run("ADMIN", bo => bo.Retrieves(args, bo.Retrieves(args, new UID02188AE()))).Exceptions);
            db.Execute("UPDATE ZUPMRTBM SET ZSECURITY_CODE1 = 'HQ'");
            db.Execute("UPDATE ZZDATARIGHT SET SECURITY_CODE1 = 'BRANCH'");

            // Once the rows carry HQ and the only right row says BRANCH, FIRST finds no row for
            // ADMIN.
            Assert.Equal("PMR_NO:DataBlank", Codes(Retrieve("FIRST", new UID02188AE())));
            // A logon without access gets NotAccessRight as its first exception.
            Assert.Equal("NotAccessRight", Retrieve("FIRST", new UID02188AE(), "NOBODY").Exceptions[0].Logistic);
        }

        [Fact]
        public void Update_changes_the_row_within_the_users_rights()
        {
            string no = TestDb.Add(_Db, TestDb.Request("one"));
            // the user's rights on another table must not apply to request rows
            new StreamContext(_Db).Execute("INSERT INTO ZZDATARIGHT (TABLE_NAME, LOGON_ID, SECURITY_RIGHT) VALUES ('ZNUSERTM', 'ADMIN', 10)");
            UID02188AE e = TestDb.Request("changed");
            e.PMR_NO = no;
            // Update stamps the changing user and the change date as well as storing the new
            // title.
            Assert.Empty(Run("ADMIN", bo => bo.Update(e)).Exceptions);
            var row = new StreamContext(_Db).Query("SELECT * FROM ZUPMRTBM")[0];
            Assert.Equal("changed", row["PMR_TITLE"]);
            Assert.Equal("ADMIN", row["ZCHG_USER"]);
            Assert.NotEqual("", row["ZCHG_DATE"]);

            new StreamContext(_Db).Execute("UPDATE ZUPMRTBM SET ZSECURITY_RIGHT = 95");
            e = TestDb.Request("above");
            e.PMR_NO = no;
            // After ZSECURITY_RIGHT is raised to 95, ADMIN's update no longer finds the row. It
            // reports DataNotFd, not a rights error.
            Assert.Equal("PMR_NO:DataNotFd", Codes(Run("ADMIN", bo => bo.Update(e))));
        }

        [Fact]
        public void Delete_removes_the_row()
        {
            string no = TestDb.Add(_Db, TestDb.Request("one"));
            // Delete with no number is refused as DataMiss before any lookup.
            Assert.Equal("PMR_NO:DataMiss", Codes(Run("ADMIN", bo => bo.Delete(new UID02188AE()))));
            // the move before it looks the user up under the user table's rights
            new StreamContext(_Db).Execute("INSERT INTO ZZDATARIGHT (TABLE_NAME, LOGON_ID, SECURITY_CODE1) VALUES ('ZNUSERTM', 'ADMIN', 'HQ')");
            Assert.Empty(Run("ADMIN", bo => bo.Delete(bo.Retrieves(new XEventArgs { UDEF_CODE = "FIRST" }, new UID02188AE()))).Exceptions);
            Assert.Empty(new StreamContext(_Db).Query("SELECT PMR_NO FROM ZUPMRTBM"));
            // Deleting a number that is already gone reports DataNotFd.
            Assert.Equal("PMR_NO:DataNotFd", Codes(Run("ADMIN", bo => bo.Delete(new UID02188AE { PMR_NO = no }))));
        }

        [Fact]
        public void Search_gives_the_list_with_keys_that_pickup_decodes()
        {
            TestDb.Add(_Db, TestDb.Request("alpha"));
            // There are eleven rows titled beta after one titled alpha, so the first beta row is
            // number 2.
            for (int i = 0; i < 11; i++) TestDb.Add(_Db, TestDb.Request("beta"));
            XEventArgs args = new XEventArgs();
            args.Top = 11;
            args.Data["ColumnName1"] = "PMR_TITLE";
            // ColumnName1 and Value1 form a contains filter on PMR_TITLE, so "bet" matches all
            // eleven beta rows.
            args.Data["Value1"] = "bet";

            Wxf grid = Run("ADMIN", bo => bo.Search(args, new UID02188AE())).Wxf;
            Assert.Equal("PMR_NO", grid.Columns[0].Name);
            Assert.Equal(11, grid.Rows.Count);
            Assert.Equal("beta", grid.Rows[0]["PMR_TITLE"]);
            // A PK_DATAS entry holds name=value pairs separated by '|', with the values
            // Base64-encoded. Spliter is set to exactly that format to read the key back.
            Spliter key = new Spliter(grid.PK_DATAS[0]);
            key.Separator = '|';
            key.Separatorb = '=';
            key.DecodeBase64 = true;
            key.Split();
            Assert.Equal("PMR000000002", key["PMR_NO"]);
            // A logon without access gets NotAccessRight, named by the program code.
            Assert.Equal("UID02188A:NotAccessRight", Codes(Run("NOBODY", bo => bo.Search(new XEventArgs(), new UID02188AE()))));
        }
    }
}
