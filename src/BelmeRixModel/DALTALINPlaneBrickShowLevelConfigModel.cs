/*
 * Reads a table pairing levels with prefab names from Resources under CSVTable/ into a dictionary
 * keyed by Level, one model per row, matching columns by header name.
 */
using System;
using System.Collections.Generic;

namespace BelmeRixModel
{
    //飞机模式特殊砖块出现关卡模型
    public class DALTALINPlaneBrickShowLevelConfigModel
    {
        //关卡
        public int Level;
        //特殊砖块预制体名
        public string PrefabName;
        public static Dictionary<int, DALTALINPlaneBrickShowLevelConfigModel> GetPlaneBrickShowLevelConfigModel(string fileName)
        {
            Dictionary<int, DALTALINPlaneBrickShowLevelConfigModel> tmpModelList = new Dictionary<int, DALTALINPlaneBrickShowLevelConfigModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINPlaneBrickShowLevelConfigModel tmpModel = new DALTALINPlaneBrickShowLevelConfigModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "Level"))
                    {
                        tmpModel.Level = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "PrefabName"))
                    {
                        // The prefab name is kept as raw text without trimming; a row shorter than
                        // the header leaves it null.
                        tmpModel.PrefabName = rec.GetField(h);
                    }
                }
                // Add throws on a repeated Level, so only one prefab name can be listed per level.
                tmpModelList.Add(tmpModel.Level, tmpModel);
            }
            return tmpModelList;
        }
    }
}
