/*
 * Reads a level-to-row-count table from Resources under CSVTable/ into a dictionary keyed by
 * Level, matching columns by header name.
 */
using System;
using System.Collections.Generic;

namespace BelmeRixModel
{
    //popodino模式关卡小球行数模型
    public class DALTALINPopodinoModeBrickArrangeModel
    {
        //关卡
        public int Level;
        //行数
        public int Row;
        public static Dictionary<int, DALTALINPopodinoModeBrickArrangeModel> GetDALTALINPopodinoModeBrickArrangeModelConfig(string fileName)
        {
            Dictionary<int, DALTALINPopodinoModeBrickArrangeModel> tmpModelList = new Dictionary<int, DALTALINPopodinoModeBrickArrangeModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINPopodinoModeBrickArrangeModel tmpModel = new DALTALINPopodinoModeBrickArrangeModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "Level"))
                    {
                        tmpModel.Level = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "Row"))
                    {
                        // A missing Row column leaves Row at 0, and a null field from a short row
                        // also gives 0 through Convert.ToInt32.
                        tmpModel.Row = Convert.ToInt32(rec.GetField(h));
                    }
                }
                // Add throws on a repeated Level, so each level needs exactly one row.
                tmpModelList.Add(tmpModel.Level, tmpModel);
            }
            return tmpModelList;
        }
    }
}
