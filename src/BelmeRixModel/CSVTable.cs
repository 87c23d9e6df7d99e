/*
 * Holds the header row and the parsed records that CSVLoader fills.
 */
using System.Collections.Generic;

namespace BelmeRixModel
{
    public class CSVTable
    {
        public List<string> Headers = new List<string>();
        public List<CSVRecord> Records = new List<CSVRecord>();
    }
}
