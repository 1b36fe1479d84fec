/*
 * Data access to one SQLite file through Mono.Data.Sqlite: raw reads, name-to-text queries, plain
 * executes, and entity retrieve, save and delete built from the mappings. Every command goes
 * through Run. Run uses the transaction's connection while Writeable is set, and otherwise opens a
 * connection for that one command and closes it in finally. Entity SQL takes table and column
 * names from EntityObject and key columns from the primary key that SQLite reports. Fill converts
 * read values to the property types and marks the entity Verified.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    /// <summary>
    /// One database file. Writeable opens a connection and a transaction that stay until Commit,
    /// RollBack or Close; any other work opens its own connection and closes it at once.
    /// </summary>
    public class StreamContext
    {
        private string _DbName;
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;
        /// <summary>
        /// Parameter values registered by ZZQLite.Make for a command text, bound by QueryRows.
        /// </summary>
        public Dictionary<string, Dictionary<string, object>> Parameters = new Dictionary<string, Dictionary<string, object>>();

        public StreamContext(string dbName)
        {
            _DbName = dbName;
        }

        public string DbName
        {
            get { return _DbName; }
        }

        /// <summary>
        /// Setting false does nothing; only Commit, RollBack or Close end the transaction. Setting
        /// true while one is open keeps it.
        /// </summary>
        public bool Writeable
        {
            get { return _Transaction != null; }
            set
            {
                if (value && _Transaction == null)
                {
                    _Connection = Connect();
                    _Transaction = _Connection.BeginTransaction();
                }
            }
        }

        private SqliteConnection Connect()
        {
            SqliteConnection cn = new SqliteConnection("Data Source=" + _DbName);
            cn.Open();
            using (SqliteCommand cmd = cn.CreateCommand())
            {
                // Makes SQLite wait up to 5000 ms on a locked database before failing with a busy
                // error.
                cmd.CommandText = "PRAGMA busy_timeout = 5000";
                cmd.ExecuteNonQuery();
            }
            return cn;
        }

        public void Commit()
        {
            // Without an open transaction this does nothing.
            if (_Transaction != null) { _Transaction.Commit(); End(); }
        }

        public void RollBack()
        {
            if (_Transaction != null) { _Transaction.Rollback(); End(); }
        }

        /// <summary>
        /// Rolls back what was not committed and closes the connection.
        /// </summary>
        public void Close()
        {
            // Delegates to RollBack, so Close does nothing when no transaction is open.
            RollBack();
        }

        private void End()
        {
            // The transaction is cleared first, so Writeable reads false and later commands open
            // their own connections.
            _Transaction = null;
            _Connection.Close();
            _Connection = null;
        }

        private T Run<T>(string sql, IDictionary<string, object> args, Func<SqliteCommand, T> work)
        {
            SqliteConnection cn = _Connection ?? Connect();
            try
            {
                using (SqliteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // While not Writeable the transaction is null and the command runs in
                    // autocommit.
                    cmd.Transaction = _Transaction;
                    // Each key, including its @ prefix, becomes a parameter name, and its value
                    // passes through ToDb.
                    if (args != null)
                        foreach (KeyValuePair<string, object> a in args)
                            cmd.Parameters.AddWithValue(a.Key, ToDb(a.Value));
                    return work(cmd);
                }
            }
            finally
            {
                // Only a connection opened by this call is closed, also when work throws; the
                // transaction's connection stays open.
                if (cn != _Connection) cn.Close();
            }
        }

        private static object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            // DateTime.MinValue is stored as NULL, and any other date as invariant "yyyy-MM-dd
            // HH:mm:ss" text. Fill parses that text back.
            if (value is DateTime)
                return (DateTime)value == DateTime.MinValue ? (object)DBNull.Value : ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return value;
        }

        private static Dictionary<string, object> Args(object[] values)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // Values are positional: Query(sql, "A", 5) binds @p0 = "A" and @p1 = 5.
            for (int i = 0; i < values.Length; i++) args["@p" + i] = values[i];
            return args;
        }

        /// <summary>
        /// Rows of sql (values bound as @p0, @p1, ...), read at most top of them (0 = all); a NULL
        /// comes back as null.
        /// </summary>
        public List<object[]> Read(string sql, IDictionary<string, object> args, int top)
        {
            return Run(sql, args, cmd =>
            {
                List<object[]> rows = new List<object[]>();
                using (SqliteDataReader rd = cmd.ExecuteReader())
                {
                    // A top of 0 or less reads every row. A top of 3 stops after three rows
                    // without reading a fourth.
                    while ((top <= 0 || rows.Count < top) && rd.Read())
                    {
                        object[] row = new object[rd.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                        rows.Add(row);
                    }
                }
                return rows;
            });
        }

        /// <summary>
        /// Rows of sql as column name to text ("" for NULL).
        /// </summary>
        public List<Dictionary<string, string>> Query(string sql, params object[] values)
        {
            return Run(sql, Args(values), cmd =>
            {
                List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
                using (SqliteDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        Dictionary<string, string> row = new Dictionary<string, string>();
                        for (int i = 0; i < rd.FieldCount; i++)
                            row[rd.GetName(i)] = rd.IsDBNull(i) ? "" : Convert.ToString(rd.GetValue(i), CultureInfo.InvariantCulture);
                        rows.Add(row);
                    }
                }
                return rows;
            });
        }

        public int Execute(string sql, params object[] values)
        {
            return Run(sql, Args(values), cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// The table's own primary key columns, in key order.
        /// </summary>
        public List<string> PrimaryKeys(string table)
        {
            return Query("SELECT name FROM pragma_table_info(@p0) WHERE pk > 0 ORDER BY pk", table).Select(r => r["name"]).ToList();
        }

        public List<EntityObject> RetrieveEntitys(CriteriaRetrieve criteria)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            List<PropertyInfo> cols = EntityObject.Columns(criteria.EntityType);
            // The select list follows the order of cols, so Fill can pair row[i] with cols[i].
            string sql = "SELECT " + string.Join(", ", cols.Select(EntityObject.ColumnOf)) +
                " FROM " + EntityObject.TableOf(criteria.EntityType) +
                " WHERE " + criteria.NewCondition().Sql(args) + criteria.OrderBySql();
            List<EntityObject> list = new List<EntityObject>();
            foreach (object[] row in Read(sql, args, criteria.Top))
            {
                // The entity type needs a public parameterless constructor and must derive from
                // EntityObject for the cast.
                EntityObject e = (EntityObject)Activator.CreateInstance(criteria.EntityType);
                Fill(e, cols, row);
                list.Add(e);
            }
            return list;
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            // Cast throws InvalidCastException when an element is not a T.
            return RetrieveEntitys(criteria).Cast<T>().ToList();
        }

        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            // Reads every match up to criteria.Top and returns the first, or null when none match.
            return RetrieveEntitys(criteria).FirstOrDefault();
        }

        /// <summary>
        /// Loads the row with e's key values into e; Verified tells whether it was there.
        /// </summary>
        public void RetrieveEntity(EntityObject e)
        {
            List<PropertyInfo> cols = EntityObject.Columns(e.GetType());
            Dictionary<string, object> args = new Dictionary<string, object>();
            string sql = "SELECT " + string.Join(", ", cols.Select(EntityObject.ColumnOf)) +
                " FROM " + EntityObject.TableOf(e.GetType()) + " WHERE " + KeyWhere(e, cols, args);
            List<object[]> rows = Read(sql, args, 1);
            // On a miss, e keeps its current values and Verified becomes false.
            e.Verified = rows.Count > 0;
            if (e.Verified) Fill(e, cols, rows[0]);
        }

        /// <summary>
        /// Updates the row by key when e was read or saved before, inserts it otherwise.
        /// </summary>
        public void SaveChanges(EntityObject e)
        {
            List<PropertyInfo> cols = EntityObject.Columns(e.GetType());
            string table = EntityObject.TableOf(e.GetType());
            Dictionary<string, object> args = new Dictionary<string, object>();
            List<string> names = new List<string>();
            foreach (PropertyInfo p in cols)
            {
                names.Add(EntityObject.ColumnOf(p));
                // The @c numbers follow the column order. For ZUPRGHDMEntity this binds @c0 =
                // UID_CODE and @c1 = ABBR_NAME. KeyWhere then continues from the dictionary size
                // with @k2, so the two sets of names never collide.
                args["@c" + args.Count] = p.GetValue(e, null);
            }
            string sql;
            // The WHERE clause uses the key properties' current values, so the row addressed is
            // the one whose key equals what e holds now.
            if (e.Verified)
                sql = "UPDATE " + table + " SET " + string.Join(", ", names.Select((n, i) => n + " = @c" + i)) +
                    " WHERE " + KeyWhere(e, cols, args);
            else
                sql = "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (" +
                    string.Join(", ", names.Select((n, i) => "@c" + i)) + ")";
            // The statement's row count is not checked; Verified becomes true in either case.
            Run(sql, args, cmd => cmd.ExecuteNonQuery());
            e.Verified = true;
        }

        public void DeleteEntity(EntityObject e)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            Run("DELETE FROM " + EntityObject.TableOf(e.GetType()) + " WHERE " + KeyWhere(e, EntityObject.Columns(e.GetType()), args),
                args, cmd => cmd.ExecuteNonQuery());
        }

        private string KeyWhere(EntityObject e, List<PropertyInfo> cols, Dictionary<string, object> args)
        {
            List<string> terms = new List<string>();
            foreach (string key in PrimaryKeys(EntityObject.TableOf(e.GetType())))
            {
                // First throws when a key column has no mapped property in cols.
                PropertyInfo p = cols.First(c => EntityObject.ColumnOf(c) == key);
                // Numbering continues from the dictionary size, so names already bound for SET
                // values are not reused.
                string name = "@k" + args.Count;
                args[name] = p.GetValue(e, null);
                terms.Add(key + " = " + name);
            }
            return string.Join(" AND ", terms);
        }

        private static void Fill(EntityObject e, List<PropertyInfo> cols, object[] row)
        {
            for (int i = 0; i < cols.Count; i++)
            {
                object v = row[i];
                Type t = cols[i].PropertyType;
                DateTime d;
                // DateTime properties parse the value as invariant text, and NULL or unparseable
                // text gives MinValue. int properties take Convert.ToInt32, with NULL giving 0.
                // Every other property receives a string, with NULL giving "", so a mapped
                // property of another type makes SetValue throw ArgumentException.
                if (t == typeof(DateTime))
                    v = v != null && DateTime.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
                else if (t == typeof(int))
                    v = v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
                else
                    v = v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
                cols[i].SetValue(e, v, null);
            }
            // Marks e as stored, so a later SaveChanges issues an UPDATE.
            e.Verified = true;
        }
    }
}
