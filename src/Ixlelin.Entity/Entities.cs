/*
 * Three entity classes, for tables ZUPMRTBM, ZUPRGHDM and ZNUSERTM. Within each class every
 * property carries its class's TableName, so all of them are columns, and each property name
 * equals its column name. Strings start as "" and dates at DateTime.MinValue, which StreamContext
 * writes as NULL. Primary keys are not declared here; StreamContext reads them from the database
 * schema when it builds key conditions.
 */
using System;

using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// A stored program modification request.
    /// </summary>
    public class ZUPMRTBMEntity : EntityObject
    {
        /// <summary>
        /// SELECT, INSERT and UPDATE list every mapped property, so each of these column names must
        /// exist in ZUPMRTBM.
        /// </summary>
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_NO")]
        public string PMR_NO { get; set; } = "";
        /// <summary>
        /// Left unset, this stays MinValue, is saved as NULL, and reads back as MinValue.
        /// </summary>
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_DATE")]
        public DateTime PMR_DATE { get; set; }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "UID_CODE")]
        public string UID_CODE { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_TITLE")]
        public string PMR_TITLE { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_CONT")]
        public string PMR_CONT { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_RMKS")]
        public string PMR_RMKS { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_USER")]
        public string PMR_USER { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_TAG")]
        public string PMR_TAG { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_CFM")]
        public string PMR_CFM { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "PMR_STATUS")]
        public string PMR_STATUS { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE { get; set; }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZADD_USER")]
        public string ZADD_USER { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE { get; set; }
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER { get; set; } = "";
        /// <summary>
        /// ZZDataPermission compares ZSECURITY_CODE1 to ZSECURITY_CODE6 with the user's
        /// SECURITY_CODE1 to SECURITY_CODE6 when it builds access conditions.
        /// </summary>
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1 { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2 { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3 { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4 { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5 { get; set; } = "";
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6 { get; set; } = "";
        /// <summary>
        /// NULL reads back as 0. UpdateCondition keeps rows whose value is at most the user's
        /// SECURITY_RIGHT.
        /// </summary>
        [AttributeMapping(TableName = "ZUPMRTBM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT { get; set; }
    }

    /// <summary>
    /// A program of the master table.
    /// </summary>
    public class ZUPRGHDMEntity : EntityObject
    {
        /// <summary>
        /// Only these two columns are read or written for ZUPRGHDM; any other columns of the table
        /// are left alone.
        /// </summary>
        [AttributeMapping(TableName = "ZUPRGHDM", ColumnName = "UID_CODE")]
        public string UID_CODE { get; set; } = "";
        [AttributeMapping(TableName = "ZUPRGHDM", ColumnName = "ABBR_NAME")]
        public string ABBR_NAME { get; set; } = "";
    }

    /// <summary>
    /// A user of the master table.
    /// </summary>
    public class ZNUSERTMEntity : EntityObject
    {
        /// <summary>
        /// Likewise, only LOGON_ID and USER_NAME01 of ZNUSERTM are mapped.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSERTM", ColumnName = "LOGON_ID")]
        public string LOGON_ID { get; set; } = "";
        [AttributeMapping(TableName = "ZNUSERTM", ColumnName = "USER_NAME01")]
        public string USER_NAME01 { get; set; } = "";
    }
}
