/*
 * Per-user lookups in the ZZ tables through Trans, which must be set before any call. The lookups
 * cover screen defaults with placeholders, data-right terms added to a Condition, document rights,
 * and yes/no settings. Each one runs a parameterized Query and uses at most its first row.
 */
using System;
using System.Globalization;

using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework
{
    /// <summary>
    /// Screen defaults of UID_CODE: @LOGON_ID stands for ZZLOGON_ID and @TODAY for today.
    /// </summary>
    public class ZZDefault
    {
        public string UID_CODE { get; set; } = "";
        public string ZZLiveBlock { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string ZZLOGON_ID { get; set; } = "";

        private string Stored(string column)
        {
            // Only the first row's DEFAULT_VALUE is used, and no row gives "". With ZZLOGON_ID
            // "AB", "@LOGON_ID" becomes "AB", and "@TODAY" becomes today's date as yyyy-MM-dd.
            foreach (var row in Trans.Query("SELECT DEFAULT_VALUE FROM ZZSCRDEF WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column))
                return row["DEFAULT_VALUE"].Replace("@LOGON_ID", ZZLOGON_ID).Replace("@TODAY", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            return "";
        }

        public string getDefault(string column, string value)
        {
            // The stored default applies only when value is null or "".
            return Dot.StreamObject.Util.IsNullOrEmpty(value) ? Stored(column) : value;
        }

        public DateTime getDefault(string column, DateTime value)
        {
            // MinValue counts as empty; the stored text is then converted by XConvert.ToDateTime.
            return Dot.StreamObject.Util.IsNullOrEmpty(value) ? new XConvert().ToDateTime(Stored(column)) : value;
        }
    }

    /// <summary>
    /// The user's data rights (SECURITY_CODE1..6, SECURITY_RIGHT) on TABLE_NAME.
    /// </summary>
    public class ZZDataPermission
    {
        public string ZZLiveBlock { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string TABLE_NAME { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
        public VContexts ACCESS_AUTH { get; set; } = new VContexts();

        private VContexts Rights()
        {
            // Only the first matching row counts.
            foreach (var row in Trans.Query("SELECT SECURITY_CODE1, SECURITY_CODE2, SECURITY_CODE3, SECURITY_CODE4, SECURITY_CODE5, SECURITY_CODE6, SECURITY_RIGHT FROM ZZDATARIGHT WHERE TABLE_NAME = @p0 AND LOGON_ID = @p1", TABLE_NAME, ZZLOGON_ID))
                return new VContexts(row);
            return new VContexts();
        }

        public void DataAccessRight()
        {
            ACCESS_AUTH = Rights();
        }

        private VContexts Codes(Condition condition)
        {
            VContexts rights = Rights();
            // Each non-blank code adds an Equals term, ANDed with the condition's other terms.
            // With codes 1 and 3 set, this adds ZSECURITY_CODE1 = @pN AND ZSECURITY_CODE3 = @pM.
            for (int i = 1; i <= 6; i++)
                if (rights["SECURITY_CODE" + i] != "")
                    condition.Equals("ZSECURITY_CODE" + i, rights["SECURITY_CODE" + i]);
            return rights;
        }

        public void AccessCondition(Condition condition)
        {
            Codes(condition);
        }

        /// <summary>
        /// As AccessCondition, and the row's ZSECURITY_RIGHT may not exceed the user's.
        /// </summary>
        public void UpdateCondition(Condition condition)
        {
            VContexts rights = Codes(condition);
            // The right limit is added only when a rights row was found.
            if (rights.Count > 0)
                condition.LessThan("ZSECURITY_RIGHT", rights.getInteger("SECURITY_RIGHT") + 1);
        }

        public void DeleteCondition(Condition condition)
        {
            // Delete uses exactly the update rules.
            UpdateCondition(condition);
        }
    }

    public class ZZDocsPermission
    {
        public string ZZLiveBlock { get; set; } = "";
        public StreamContext Trans { get; set; }

        public bool AccessRight(string uid, string logonId, string right)
        {
            // True when at least one row matches uid, logon id and right code together.
            return Trans.Query("SELECT RIGHT_CODE FROM ZZDOCSRIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", uid, logonId, right).Count > 0;
        }
    }

    /// <summary>
    /// The user's setting, else everyone's (LOGON_ID ''), else the default; true when "YES".
    /// </summary>
    public class ZZSetting
    {
        public string ZZLOGON_ID { get; set; } = "";
        public StreamContext Trans { get; set; }

        public bool getBoolean(string code, string defaultValue)
        {
            string value = defaultValue;
            // Sorting LOGON_ID descending puts the user's own non-empty id before '', so the
            // user's row wins. Only "YES" is true, case included; with no row, defaultValue
            // decides, so "YES" gives true.
            foreach (var row in Trans.Query("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0 AND LOGON_ID IN (@p1, '') ORDER BY LOGON_ID DESC", code, ZZLOGON_ID))
            {
                value = row["SETTING_VALUE"];
                break;
            }
            return value == "YES";
        }
    }
}
