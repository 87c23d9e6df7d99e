/*
 * Reads a per-level Pass table from Resources under CSVTable/ into a dictionary keyed by Level,
 * matching columns by header name.
 */
using System;
using System.Collections.Generic;

namespace BelmeRixModel
{
    //飞机模式关卡砖块总数模型
    public class CNBLevelBrickSizeControllModel
    {
        //关卡
        public int Level;
        //过关需要击碎的小砖块数量
        public int Pass;
        public static Dictionary<int, CNBLevelBrickSizeControllModel> GetLevelBrickSizeControllModels(string fileName)
        {
            Dictionary<int, CNBLevelBrickSizeControllModel> tmpModelList = new Dictionary<int, CNBLevelBrickSizeControllModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                CNBLevelBrickSizeControllModel tmpModel = new CNBLevelBrickSizeControllModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "Level"))
                    {
                        tmpModel.Level = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "Pass"))
                    {
                        // A missing Pass column leaves Pass at 0.
                        tmpModel.Pass = Convert.ToInt32(rec.GetField(h));
                    }
                }
                // Add throws on a duplicate Level; rows lacking a Level column all key to 0.
                tmpModelList.Add(tmpModel.Level, tmpModel);
            }
            return tmpModelList;
        }
    }
}
