/*
 * Parses a CSV text asset from Resources into a CSVTable. The text is split on newlines, and a
 * trailing carriage return is stripped so CRLF files parse the same. Blank lines are skipped, the
 * first remaining line becomes the headers and every later line a record keyed by them. Quoting
 * follows the usual CSV rules but works only within a single line.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BelmeRixModel
{
    public class CSVLoader
    {
        public CSVTable LoadCSV(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            CSVTable table = new CSVTable();
            foreach (string line in textAsset.text.Split('\n'))
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                List<string> fields = ParseLine(line.TrimEnd('\r'));
                if (table.Headers.Count == 0)
                {
                    table.Headers = fields;
                }
                else
                {
                    table.Records.Add(new CSVRecord(table.Headers, fields));
                }
            }
            return table;
        }

        private static List<string> ParseLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (inQuotes)
                {
                    // Inside quotes a doubled quote is a literal quote and its second character is
                    // skipped: "d""e" gives d"e.
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        inQuotes = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    inQuotes = true;
                }
                else if (c == ',')
                {
                    // A comma ends a field only outside quotes, so a,"b,c" gives two fields, a and
                    // b,c.
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            // The last field is added after the loop, so a trailing comma yields an empty final
            // field and every parsed line has at least one field.
            fields.Add(field.ToString());
            return fields;
        }
    }
}
