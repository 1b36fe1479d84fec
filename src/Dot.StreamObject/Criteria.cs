/*
 * Builds the WHERE and ORDER BY parts of a SELECT for one entity type. Each term is kept as a
 * closure that runs only when Sql is called. At that point the term adds its value to a shared
 * argument dictionary under the next free @p name, so parameter numbers follow the order of
 * rendering. StreamContext.RetrieveEntitys composes its query from NewCondition().Sql(args)
 * followed by OrderBySql, and binds the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dot.StreamObject
{
    /// <summary>
    /// What to read of one entity type: its condition, the order and at most Top rows (0 = all).
    /// </summary>
    public class CriteriaRetrieve
    {
        private Condition _Condition;
        private List<string> _OrderBy = new List<string>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
            // The root condition is created once here. NewCondition hands back this same instance
            // on every call, so repeated calls keep adding to one condition rather than starting a
            // fresh one.
            _Condition = new Condition(entityType);
        }

        public Type EntityType { get; private set; }
        public int Top { get; set; }

        public Condition NewCondition()
        {
            return _Condition;
        }

        public void OrderBy(string column, bool ascending)
        {
            // The column text goes into the SQL as given; only values are bound as parameters.
            // Clauses keep the order of the calls.
            _OrderBy.Add(column + (ascending ? " ASC" : " DESC"));
        }

        internal string OrderBySql()
        {
            // With no OrderBy calls this returns "", so the SELECT ends with its WHERE clause. Two
            // calls, PMR_DATE descending and then PMR_NO ascending, give " ORDER BY PMR_DATE DESC,
            // PMR_NO ASC".
            return _OrderBy.Count == 0 ? "" : " ORDER BY " + string.Join(", ", _OrderBy);
        }
    }

    /// <summary>
    /// Its own terms are ANDed; its children are ORed together, and that group is ANDed with the
    /// terms.
    /// </summary>
    public class Condition
    {
        private Type _EntityType;
        private List<Func<Dictionary<string, object>, string>> _Terms = new List<Func<Dictionary<string, object>, string>>();
        private List<Condition> _Children = new List<Condition>();

        internal Condition(Type entityType)
        {
            _EntityType = entityType;
        }

        private void Add(string column, string op, object value)
        {
            _Terms.Add(a =>
            {
                // The parameter name comes from the size of the dictionary at render time. With
                // two values already bound, this term binds @p2, so every term of one query must
                // render into the same dictionary.
                string p = "@p" + a.Count;
                a[p] = value;
                return column + " " + op + " " + p;
            });
        }

        public void Equals(string column, object value)
        {
            Add(column, "=", value);
        }

        public void GreaterThan(string column, object value)
        {
            Add(column, ">", value);
        }

        public void LessThan(string column, object value)
        {
            Add(column, "<", value);
        }

        /// <summary>
        /// The mapped column named by key (also as TABLE.COLUMN) contains value; any other key
        /// means any mapped column contains it.
        /// </summary>
        public void Expression(string key, string value)
        {
            // Matching is decided here, when the term is added. Key "PMR_NO" or "ZUPMRTBM.PMR_NO"
            // selects only that column, while an empty or unknown key falls back to every mapped
            // column of the table.
            string table = EntityObject.TableOf(_EntityType);
            List<string> cols = EntityObject.Columns(_EntityType).Select(EntityObject.ColumnOf).ToList();
            List<string> hit = cols.Where(c => c == key || table + "." + c == key).ToList();
            if (hit.Count == 0) hit = cols;
            _Terms.Add(a =>
            {
                string p = "@p" + a.Count;
                // The value is wrapped in % so LIKE matches it anywhere in the text. One parameter
                // is shared by all the ORed columns.
                a[p] = "%" + value + "%";
                return "(" + string.Join(" OR ", hit.Select(c => c + " LIKE " + p)) + ")";
            });
        }

        public Condition NewCondition()
        {
            // A child shares the entity type and is rendered inside the OR group of its parent.
            Condition c = new Condition(_EntityType);
            _Children.Add(c);
            return c;
        }

        internal string Sql(Dictionary<string, object> args)
        {
            // Terms render before children, so numbering follows that order. A=1 plus children
            // {B=2} and {C=3} render as "A = @p0 AND B-group", that is "A = @p0 AND (B = @p1 OR C
            // = @p2)". An empty condition renders "1 = 1", so WHERE always has an expression; an
            // empty child therefore makes its OR group always true.
            List<string> parts = _Terms.Select(t => t(args)).ToList();
            if (_Children.Count > 0)
                parts.Add("(" + string.Join(" OR ", _Children.Select(c => c.Sql(args))) + ")");
            return parts.Count == 0 ? "1 = 1" : string.Join(" AND ", parts);
        }
    }
}
