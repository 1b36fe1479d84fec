/*
 * Maps entity properties to a table and its columns through AttributeMapping, and adds a few
 * helpers: an exception carrying three strings, blank-value checks and stderr tracing. The table
 * of a type is the TableName of the first mapped property that GetProperties yields. Only
 * properties with that same TableName count as columns, in GetProperties order. StreamContext
 * relies on that one list, both to name SELECT columns and to pair them with row positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dot.StreamObject
{
    /// <summary>
    /// Names the table and column of a property; also used as a plain object for query columns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        private string _Name;
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string Name
        {
            // Until Name is set, it falls back to ColumnName, so a mapping built from a column
            // name alone still has a key.
            get { return _Name ?? ColumnName; }
            set { _Name = value; }
        }
    }

    /// <summary>
    /// A record whose [AttributeMapping] properties of its table are its columns. Verified is
    /// true once it was read from or saved to the database.
    /// </summary>
    public class EntityObject
    {
        public bool Verified { get; set; }

        private static AttributeMapping MappingOf(PropertyInfo p)
        {
            return (AttributeMapping)Attribute.GetCustomAttribute(p, typeof(AttributeMapping));
        }

        internal static string TableOf(Type t)
        {
            // First throws InvalidOperationException when the type has no mapped property.
            return t.GetProperties().Select(MappingOf).First(m => m != null).TableName;
        }

        internal static List<PropertyInfo> Columns(Type t)
        {
            string table = TableOf(t);
            // Properties mapped to any other table are left out of the column list.
            return t.GetProperties().Where(p => MappingOf(p) != null && MappingOf(p).TableName == table).ToList();
        }

        internal static string ColumnOf(PropertyInfo p)
        {
            // Precondition: p must carry an AttributeMapping; otherwise MappingOf returns null and
            // this throws.
            return MappingOf(p).ColumnName;
        }
    }

    public class LogisticException : Exception
    {
        public LogisticException(string name, string logistic, string refx) : base(name + " " + logistic + " " + refx)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }

        public string Name { get; set; }
        public string Logistic { get; set; }
        public string Refx { get; set; }
    }

    public static class Util
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty(DateTime value)
        {
            // DateTime.MinValue counts as empty. StreamContext writes it as NULL and reads NULL
            // back as MinValue.
            return value == DateTime.MinValue;
        }
    }

    public static class ZZTrace
    {
        /// <summary>
        /// Debug writes only while this static flag is true; Error always writes.
        /// </summary>
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string file, string text)
        {
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(file + ": " + text);
        }

        public static void Error(string file, Exception ex)
        {
            Console.Error.WriteLine(file + ": " + ex);
        }
    }
}
