/*
 * QueryRows loads every result row into memory at Open and then walks them with a position index
 * until EOF. Wxf builds a grid one row at a time: AddNew starts a fresh row, the indexer sets its
 * values, and Update appends the row together with the current PK_DATA. Columns is filled
 * separately, between XDeclareStart and XDeclareFinal.
 */
using System.Collections.Generic;

namespace Dot.StreamObject
{
    /// <summary>
    /// Reads CommandText with the parameters registered for it on the context, Top rows at most
    /// (0 = all), and walks them.
    /// </summary>
    public class QueryRows
    {
        private StreamContext _Trans;
        private List<object[]> _Rows = new List<object[]>();
        private int _Position;

        public QueryRows(StreamContext trans)
        {
            _Trans = trans;
        }

        public string CommandText { get; set; } = "";
        public int Top { get; set; }

        public void Open()
        {
            Dictionary<string, object> args;
            // The lookup key is the exact command text. When nothing is registered for it, args
            // stays null and the command runs without parameters.
            _Trans.Parameters.TryGetValue(CommandText, out args);
            _Rows = _Trans.Read(CommandText, args, Top);
            _Position = 0;
        }

        public bool EOF
        {
            // Before Open and after Close the row list is empty, so EOF reads true.
            get { return _Position >= _Rows.Count; }
        }

        public object this[int index]
        {
            // index is the column position in the select list. Reading while EOF throws
            // ArgumentOutOfRangeException.
            get { return _Rows[_Position][index]; }
        }

        public void MoveNext()
        {
            _Position++;
        }

        public void Close()
        {
            _Rows = new List<object[]>();
        }
    }

    /// <summary>
    /// A grid: declared columns and rows of values by column Name, each with its PK_DATA.
    /// </summary>
    public class Wxf
    {
        /// <summary>
        /// Starts as an empty row so the indexer works before the first AddNew. Update stores this
        /// same dictionary, so writes made after Update without a new AddNew change the stored row.
        /// </summary>
        private Dictionary<string, object> _Row = new Dictionary<string, object>();
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
        public List<string> PK_DATAS = new List<string>();

        public string PK_DATA { get; set; } = "";

        public void XDeclareStart()
        {
            Columns.Clear();
        }

        public void XDeclare(AttributeMapping column)
        {
            Columns.Add(column);
        }

        public void XDeclareFinal()
        {
        }

        public void AddNew()
        {
            _Row = new Dictionary<string, object>();
            PK_DATA = "";
        }

        public object this[string name]
        {
            // A name that was never set reads as null rather than throwing.
            get { object v; return _Row.TryGetValue(name, out v) ? v : null; }
            set { _Row[name] = value; }
        }

        public void Update()
        {
            Rows.Add(_Row);
            PK_DATAS.Add(PK_DATA);
        }
    }
}
