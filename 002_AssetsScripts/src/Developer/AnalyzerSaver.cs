/*
 * Writes each table held by the Analyzer to its own CSV file in a graphs folder, building the text
 * with SerializeTable.
 */
using Dorlezo.Analysis;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Developer
{
    public class AnalyzerSaver : MonoBehaviour
    {
        public void Save()
        {
            foreach(var pair in Analyzer.GetTables())
            {
                var name = pair.Key;
                var csv = SerializeTable(name, pair.Value);

                // In the editor Application.dataPath is the project's Assets folder, so this
                // resolves to a graphs folder beside the project folder. Any existing file with
                // the same name is overwritten.
                var currentPath = Directory.GetParent(Application.dataPath).Parent.FullName + "/graphs/";
                var fileName = currentPath + name + ".csv";
                if(!Directory.Exists(currentPath))
                {
                    Directory.CreateDirectory(currentPath);
                }
                File.WriteAllText(fileName, csv);
            }            
        }

        private string SerializeTable(string tableName, ATable table)
        {
            var sb = new StringBuilder();

            sb.Append(tableName);
            foreach(var column in table.Columns)
            {
                sb.Append(",");
                sb.Append(column);
            }
            sb.AppendLine();

            // The header is the table name followed by the columns, and rows follow sorted by X. A
            // column missing from a row leaves an empty field so cells stay aligned: columns A,B
            // with only B=5 at X=3 give 3,,5.
            var rows = table.Data.OrderBy(r => r.X);
            foreach (var row in rows)
            {
                sb.Append(row.X);
                foreach(var column in table.Columns)
                {
                    sb.Append(",");
                    object data;
                    if(row.Y.TryGetValue(column, out data))
                    {
                        sb.Append(data);
                    }
                }
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
}
