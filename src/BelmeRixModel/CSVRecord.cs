/*
 * Maps each header to the value at the same position, up to the shorter list; GetField returns
 * null for a header with no value, and a repeated header keeps its later value.
 */
using System.Collections.Generic;

namespace BelmeRixModel
{
    public class CSVRecord
    {
        private Dictionary<string, string> _fields = new Dictionary<string, string>();

        public CSVRecord(List<string> headers, List<string> values)
        {
            for (int i = 0; i < headers.Count && i < values.Count; i++)
            {
                _fields[headers[i]] = values[i];
            }
        }

        public string GetField(string header)
        {
            string value;
            return _fields.TryGetValue(header, out value) ? value : null;
        }
    }
}
