using System.Collections.Generic;

namespace Dorlezo.Analysis
{
    /// <summary>
    /// A table of rows keyed by X, each holding a value for some of the columns.
    /// </summary>
    public class ATable
    {
        public class Row
        {
            internal Row(double x)
            {
                X = x;
                Y = new Dictionary<string, object>();
            }

            public double X { get; private set; }

            public IDictionary<string, object> Y { get; private set; }
        }

        private readonly List<string> columns = new List<string>();
        private readonly Dictionary<double, Row> rows = new Dictionary<double, Row>();

        public IEnumerable<string> Columns { get { return columns; } }

        public IEnumerable<Row> Data { get { return rows.Values; } }

        /// <summary>
        /// A later value for the same row and column replaces the earlier one.
        /// </summary>
        internal void Set(double x, string column, object value)
        {
            if (!columns.Contains(column))
                columns.Add(column);
            Row row;
            if (!rows.TryGetValue(x, out row))
            {
                row = new Row(x);
                rows.Add(x, row);
            }
            row.Y[column] = value;
        }
    }
}
