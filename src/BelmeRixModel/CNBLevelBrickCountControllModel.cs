/*
 * Reads a per-level brick count table from Resources under CSVTable/ into a dictionary keyed by
 * each row's Level. Columns are matched by header name in any order; unknown ones are ignored and
 * a missing one leaves its count at 0.
 */
using System;
using System.Collections.Generic;

namespace BelmeRixModel
{
    //关卡砖块数量模型
    public class CNBLevelBrickCountControllModel
    {
        //关卡
        public int Level;
        //小砖块数量
        public int SmallBricksCount;
        //中砖块数量
        public int MiddleBricksCount;
        //大砖块数量
        public int LargeBricksCount;
        //特大砖块数量
        public int VeryLargeBricksCount;
        public static Dictionary<int, CNBLevelBrickCountControllModel> GetLevelBrickCountControllModels(string fileName)
        {
            Dictionary<int, CNBLevelBrickCountControllModel> tmpModelList = new Dictionary<int, CNBLevelBrickCountControllModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                CNBLevelBrickCountControllModel tmpModel = new CNBLevelBrickCountControllModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "Level"))
                    {
                        // Convert.ToInt32 gives 0 for a null field from a short row and throws on
                        // blank or non-numeric text.
                        tmpModel.Level = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "SmallBricksCount"))
                    {
                        tmpModel.SmallBricksCount = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "MiddleBricksCount"))
                    {
                        tmpModel.MiddleBricksCount = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "LargeBricksCount"))
                    {
                        tmpModel.LargeBricksCount = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "VeryLargeBricksCount"))
                    {
                        tmpModel.VeryLargeBricksCount = Convert.ToInt32(rec.GetField(h));
                    }
                }
                // Dictionary.Add throws on a repeated Level, so each level may appear in only one
                // row; without a Level column every row keys to 0 and the second row throws.
                tmpModelList.Add(tmpModel.Level, tmpModel);
            }
            return tmpModelList;
        }
    }
}
