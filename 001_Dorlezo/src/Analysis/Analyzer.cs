using System.Collections.Generic;

namespace Dorlezo.Analysis
{
    /// <summary>
    /// Collects balance figures into named tables for offline graphs (see the developer
    /// AnalyzerSaver): each Record puts a value in a column of the row at x.
    /// </summary>
    public static class Analyzer
    {
        private static readonly Dictionary<string, ATable> tables = new Dictionary<string, ATable>();

        public static void Record(string table, double x, string column, object value)
        {
            ATable t;
            if (!tables.TryGetValue(table, out t))
            {
                t = new ATable();
                tables.Add(table, t);
            }
            t.Set(x, column, value);
        }

        public static IEnumerable<KeyValuePair<string, ATable>> GetTables()
        {
            return tables;
        }
    }
}
