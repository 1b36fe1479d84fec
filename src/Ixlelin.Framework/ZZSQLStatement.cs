using System;
using System.Collections.Generic;
using System.Linq;

using Dot.StreamObject;

namespace Ixlelin.Framework
{
    /// <summary>
    /// Builds oZZQLite from the stored query definition of a code.
    /// </summary>
    public class ZZSQLStatement
    {
        public StreamContext Trans { get; set; }
        public string UID_CODE { get; set; } = "";
        public string ZZLiveBlock { get; set; } = "";
        public int Restrict { get; set; }
        public ZZQLite oZZQLite { get; set; }

        public void Process(string code)
        {
            var rows = Trans.Query("SELECT SELECT_LIST, FROM_CLAUSE, ORDER_BY FROM ZZQUERY WHERE USQL_CODE = @p0", code);
            if (rows.Count == 0) throw new LogisticException(code, "DataNotFd", code);
            oZZQLite = new ZZQLite(Trans, rows[0]["SELECT_LIST"], rows[0]["FROM_CLAUSE"], rows[0]["ORDER_BY"], Restrict);
        }

        /// <summary>
        /// The rows of the stored query code, with no where clause and no limit.
        /// </summary>
        internal static QueryRows Rows(StreamContext trans, string code, out ZZQLite query)
        {
            ZZSQLStatement statement = new ZZSQLStatement();
            statement.Trans = trans;
            statement.Process(code);
            query = statement.oZZQLite;
            query.Make();
            QueryRows rows = new QueryRows(trans);
            rows.CommandText = query.SQLStatement;
            rows.Open();
            return rows;
        }
    }

    /// <summary>
    /// One query: its select list as AttributeMappings (TABLE.COLUMN each), where clauses added in
    /// turn, and Make, which writes SQLStatement and registers its values on the context.
    /// </summary>
    public class ZZQLite
    {
        private StreamContext _Trans;
        private string _From;
        private string _OrderBy;
        private int _Restrict;
        private List<string> _Where = new List<string>();
        private Dictionary<string, object> _Args = new Dictionary<string, object>();

        public ZZQLite(StreamContext trans, string selectList, string from, string orderBy, int restrict)
        {
            _Trans = trans;
            _From = from;
            _OrderBy = orderBy;
            _Restrict = restrict;
            foreach (string item in selectList.Split(','))
            {
                string[] part = item.Trim().Split('.');
                AttributeMappings.Add(new AttributeMapping { TableName = part[0], ColumnName = part[1] });
            }
        }

        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();
        public string SQLStatement { get; private set; } = "";

        /// <summary>
        /// The select-list column named by column (Name or TABLE.COLUMN) contains value; nothing
        /// when column or value is empty or names no such column.
        /// </summary>
        public void AddXWhereClause(string prefix, string column, string value)
        {
            if (string.IsNullOrEmpty(column) || string.IsNullOrEmpty(value)) return;
            AttributeMapping map = AttributeMappings.FirstOrDefault(m => m.Name == column || m.TableName + "." + m.ColumnName == column);
            if (map == null) return;
            string p = "@w" + _Args.Count;
            _Args[p] = "%" + value + "%";
            _Where.Add(map.TableName + "." + map.ColumnName + " LIKE " + p);
        }

        public void Make()
        {
            SQLStatement = "SELECT " + string.Join(", ", AttributeMappings.Select(m => m.TableName + "." + m.ColumnName)) +
                " FROM " + _From +
                (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "") +
                (_OrderBy != "" ? " ORDER BY " + _OrderBy : "") +
                (_Restrict > 0 ? " LIMIT @ZZRestrict" : "");
            if (_Restrict > 0) _Args["@ZZRestrict"] = _Restrict;
            _Trans.Parameters[SQLStatement] = _Args;
        }
    }

    public class ZZCOLUMN
    {
        public StreamContext Trans { get; set; }
        public bool PK_COLUMN_BIT { get; set; }

        public void getDefault(string table, string column)
        {
            PK_COLUMN_BIT = Trans.PrimaryKeys(table).Contains(column);
        }
    }

    /// <summary>
    /// Issues the next number of the series PREFIX_CODE inside the context's transaction.
    /// </summary>
    public class ZZHDKeyLib
    {
        public StreamContext Trans { get; set; }
        public string PREFIX_CODE { get; set; } = "";
        public string DT_NO { get; set; } = "";

        public void Process()
        {
            Trans.Execute("UPDATE ZZKEYLIB SET LAST_NO = LAST_NO + 1 WHERE PREFIX_CODE = @p0", PREFIX_CODE);
            var rows = Trans.Query("SELECT KEY_PREFIX, LAST_NO, NO_LENGTH FROM ZZKEYLIB WHERE PREFIX_CODE = @p0", PREFIX_CODE);
            if (rows.Count == 0) throw new LogisticException(PREFIX_CODE, "DataNotFd", PREFIX_CODE);
            DT_NO = rows[0]["KEY_PREFIX"] + rows[0]["LAST_NO"].PadLeft(int.Parse(rows[0]["NO_LENGTH"]), '0');
        }
    }
}
