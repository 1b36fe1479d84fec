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
        private string _Db = TestDb.Fresh();

        private T Run<T>(string logonId, Func<UID02188AM, T> call)
        {
            StreamContext trans = new StreamContext(_Db);
            trans.Writeable = true;
            T result = call(TestDb.Bo(trans, logonId));
            trans.Commit();
            trans.Close();
            return result;
        }

        private UID02188AE Retrieve(string code, UID02188AE e, string logonId = "ADMIN", XEventArgs args = null)
        {
            args = args ?? new XEventArgs();
            args.UDEF_CODE = code;
            return Run(logonId, bo => bo.Retrieves(args, e));
        }

        private static string Codes(UID02188AE e)
        {
            return string.Join(",", e.Exceptions.Select(x => x.Name + ":" + x.Logistic));
        }

        [Fact]
        public void AddNew_issues_the_next_number_and_stores_the_row()
        {
            UID02188AE first = Run("ADMIN", bo => bo.AddNew(TestDb.Request("one")));
            UID02188AE second = Run("ADMIN", bo => bo.AddNew(TestDb.Request("two")));

            Assert.Equal("PMR000000001", first.PMR_NO);
            Assert.Equal("PMR000000002", second.PMR_NO);
            Assert.Equal("Program modification request", first.UID_NAME01);
            Assert.Equal("Administrator", first.USER_NAME01);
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
            Assert.Equal("PMR_DATE:DataMiss,PMR_TITLE:DataMiss,PMR_CONT:DataMiss,UID_CODE:DataNotFd,PMR_USER:DataNotFd",
                Codes(Run("ADMIN", bo => bo.AddNew(empty))));
            Assert.Equal("UID02188A:NotAddnewRight", Codes(Run("GUEST", bo => bo.AddNew(TestDb.Request("guest")))));

            Assert.Empty(new StreamContext(_Db).Query("SELECT PMR_NO FROM ZUPMRTBM"));
            Assert.Equal("0", new StreamContext(_Db).Query("SELECT LAST_NO FROM ZZKEYLIB")[0]["LAST_NO"]);
        }

        [Fact]
        public void A_rolled_back_save_spends_no_number()
        {
            StreamContext trans = new StreamContext(_Db);
            trans.Writeable = true;
            TestDb.Bo(trans, "ADMIN").AddNew(TestDb.Request("lost"));
            trans.Close();

            Assert.Equal("PMR000000001", TestDb.Add(_Db, TestDb.Request("kept")));
        }

        [Fact]
        public void Default_fills_only_the_empty_fields()
        {
            UID02188AE filled = Run("ADMIN", bo => bo.Default(new UID02188AE()));
            Assert.Equal(DateTime.Today, filled.PMR_DATE);
            Assert.Equal("ADMIN", filled.PMR_USER);
            Assert.Equal("Administrator", filled.USER_NAME01);
            Assert.Equal("OPEN", filled.PMR_STATUS);

            UID02188AE typed = new UID02188AE();
            typed.PMR_STATUS = "DONE";
            typed.PMR_USER = "GUEST";
            typed = Run("ADMIN", bo => bo.Default(typed));
            Assert.Equal("DONE", typed.PMR_STATUS);
            Assert.Equal("Guest user", typed.USER_NAME01);
        }

        [Fact]
        public void Retrieves_moves_between_records_and_reports_the_ends()
        {
            Assert.Equal("PMR_NO:DataBlank", Codes(Retrieve("FIRST", new UID02188AE())));
            TestDb.Add(_Db, TestDb.Request("one"));
            TestDb.Add(_Db, TestDb.Request("two", "UID02604A"));
            TestDb.Add(_Db, TestDb.Request("three"));

            UID02188AE e = Retrieve("FIRST", new UID02188AE());
            Assert.Equal("PMR000000001", e.PMR_NO);
            Assert.Equal("Verified", e.DATA_STATUS_CODE);
            Assert.Equal("Program modification request", e.UID_NAME01);
            Assert.Equal("PMR000000002", Retrieve("NEXT", new UID02188AE { PMR_NO = e.PMR_NO }).PMR_NO);
            Assert.Equal("PMR000000003", Retrieve("LAST", new UID02188AE()).PMR_NO);
            Assert.Equal("PMR_NO:DataEOF", Codes(Retrieve("NEXT", new UID02188AE { PMR_NO = "PMR000000003" })));
            Assert.Equal("PMR000000002", Retrieve("PREV", new UID02188AE { PMR_NO = "PMR000000003" }).PMR_NO);
            Assert.Equal("PMR_NO:DataBOF", Codes(Retrieve("PREV", new UID02188AE { PMR_NO = "PMR000000001" })));
            Assert.Equal("PMR000000002", Retrieve("", new UID02188AE { PMR_NO = "PMR000000002" }).PMR_NO);
            Assert.Equal("PMR000000002", Retrieve("ACTIVETAB", new UID02188AE { PMR_NO = "PMR000000002" }).PMR_NO);
            Assert.Equal("PMR000000001", Retrieve("CANCEL", new UID02188AE { PMR_NO = "PMR000000003" }).PMR_NO);
            // a program code keeps browsing inside that program
            Assert.Equal("PMR000000003", Retrieve("NEXT", new UID02188AE { PMR_NO = "PMR000000001", UID_CODE = "UID02188A" }).PMR_NO);
        }

        [Fact]
        public void ZZOrderByAsc_NO_turns_the_moves_round()
        {
            TestDb.Add(_Db, TestDb.Request("one"));
            TestDb.Add(_Db, TestDb.Request("two"));
            new StreamContext(_Db).Execute("UPDATE ZZSETTING SET SETTING_VALUE = 'NO' WHERE SETTING_CODE = 'ZZOrderByAsc'");

            Assert.Equal("PMR000000002", Retrieve("FIRST", new UID02188AE()).PMR_NO);
            Assert.Equal("PMR000000001", Retrieve("NEXT", new UID02188AE { PMR_NO = "PMR000000002" }).PMR_NO);
            Assert.Equal("PMR_NO:DataBOF", Codes(Retrieve("PREV", new UID02188AE { PMR_NO = "PMR000000002" })));
        }

        [Fact]
        public void Lookup_finds_by_one_column_or_by_any_column()
        {
            TestDb.Add(_Db, TestDb.Request("alpha"));
            TestDb.Add(_Db, TestDb.Request("beta", "UID02604A"));

            XEventArgs byTitle = new XEventArgs();
            byTitle.Data["ZUPMRTBM.PMR_TITLE"] = "bet";
            Assert.Equal("PMR000000002", Retrieve("LOOKUP", new UID02188AE(), "ADMIN", byTitle).PMR_NO);
            XEventArgs byTitleNoMatch = new XEventArgs();
            byTitleNoMatch.Data["ZUPMRTBM.PMR_TITLE"] = "2604";
            Assert.Equal("", Retrieve("LOOKUP", new UID02188AE(), "ADMIN", byTitleNoMatch).DATA_STATUS_CODE);
            XEventArgs any = new XEventArgs();
            any.Data["ZZLOOKUP_ANY_COLUMN"] = "2604";
            Assert.Equal("PMR000000002", Retrieve("LOOKUP", new UID02188AE(), "ADMIN", any).PMR_NO);
        }

        [Fact]
        public void Rows_outside_the_users_data_rights_are_not_seen()
        {
            TestDb.Add(_Db, TestDb.Request("one"));
            StreamContext db = new StreamContext(_Db);
            db.Execute("UPDATE ZUPMRTBM SET ZSECURITY_CODE1 = 'HQ'");
            db.Execute("UPDATE ZZDATARIGHT SET SECURITY_CODE1 = 'BRANCH'");

            Assert.Equal("PMR_NO:DataBlank", Codes(Retrieve("FIRST", new UID02188AE())));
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
            Assert.Empty(Run("ADMIN", bo => bo.Update(e)).Exceptions);
            var row = new StreamContext(_Db).Query("SELECT * FROM ZUPMRTBM")[0];
            Assert.Equal("changed", row["PMR_TITLE"]);
            Assert.Equal("ADMIN", row["ZCHG_USER"]);
            Assert.NotEqual("", row["ZCHG_DATE"]);

            new StreamContext(_Db).Execute("UPDATE ZUPMRTBM SET ZSECURITY_RIGHT = 95");
            e = TestDb.Request("above");
            e.PMR_NO = no;
            Assert.Equal("PMR_NO:DataNotFd", Codes(Run("ADMIN", bo => bo.Update(e))));
            Assert.Equal("UID02188A:NotUpdateRight", Codes(Run("GUEST", bo => bo.Update(TestDb.Request("guest")))));
        }

        [Fact]
        public void Delete_removes_the_row()
        {
            string no = TestDb.Add(_Db, TestDb.Request("one"));
            Assert.Equal("PMR_NO:DataMiss", Codes(Run("ADMIN", bo => bo.Delete(new UID02188AE()))));
            Assert.Equal("UID02188A:NotDeleteRight", Codes(Run("GUEST", bo => bo.Delete(new UID02188AE { PMR_NO = no }))));
            Assert.Empty(Run("ADMIN", bo => bo.Delete(new UID02188AE { PMR_NO = no })).Exceptions);
            Assert.Empty(new StreamContext(_Db).Query("SELECT PMR_NO FROM ZUPMRTBM"));
            Assert.Equal("PMR_NO:DataNotFd", Codes(Run("ADMIN", bo => bo.Delete(new UID02188AE { PMR_NO = no }))));
        }

        [Fact]
        public void Search_gives_the_list_with_keys_that_pickup_decodes()
        {
            TestDb.Add(_Db, TestDb.Request("alpha"));
            TestDb.Add(_Db, TestDb.Request("beta"));
            XEventArgs args = new XEventArgs();
            args.Data["ColumnName1"] = "PMR_TITLE";
            args.Data["Value1"] = "bet";

            Wxf grid = Run("ADMIN", bo => bo.Search(args, new UID02188AE())).Wxf;
            Assert.Equal("PMR_NO", grid.Columns[0].Name);
            Assert.Single(grid.Rows);
            Assert.Equal("beta", grid.Rows[0]["PMR_TITLE"]);
            Spliter key = new Spliter(grid.PK_DATAS[0]);
            key.Separator = '|';
            key.Separatorb = '=';
            key.DecodeBase64 = true;
            key.Split();
            Assert.Equal("PMR000000002", key["PMR_NO"]);
            Assert.Equal("UID02188A:NotAccessRight", Codes(Run("NOBODY", bo => bo.Search(new XEventArgs(), new UID02188AE()))));
        }

        [Fact]
        public void UserDefine_returns_the_record_unchanged()
        {
            UID02188AE e = TestDb.Request("as typed");
            Assert.Same(e, Run("ADMIN", bo => bo.UserDefine(new XEventArgs(), e)));
            Assert.Equal("as typed", e.PMR_TITLE);
        }
    }
}
