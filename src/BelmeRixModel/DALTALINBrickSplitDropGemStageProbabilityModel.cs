/*
 * Reads the gem stage probability table from Resources under CSVTable/ into a list kept in file
 * order, unsorted. Columns are matched by header name, so their order is free; unknown ones are
 * ignored and a missing one leaves its field at 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRixModel
{
    //砸碎砖块掉钻石阶段概率模型
    public class DALTALINBrickSplitDropGemStageProbabilityModel
    {
        //砖块数量起始百分比
        public float StartPercent;
        //砖块数量结束百分比
        public float EndPercent;
        //钻石类型1概率
        public float DropGemType1;
        //钻石类型2概率
        public float DropGemType2;
        //钻石类型3概率
        public float DropGemType3;
        //钻石类型4概率
        public float DropGemType4;
        public static List<DALTALINBrickSplitDropGemStageProbabilityModel> GetBrickSplitDropGemStageProbabilityConfig(string fileName)
        {
            List<DALTALINBrickSplitDropGemStageProbabilityModel> tmpModelList = new List<DALTALINBrickSplitDropGemStageProbabilityModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINBrickSplitDropGemStageProbabilityModel tmpModel = new DALTALINBrickSplitDropGemStageProbabilityModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "StartPercent"))
                    {
                        // Every field is a float read with the invariant culture: "12.5" parses as
                        // 12.5 on any locale, while an empty or null field throws.
                        tmpModel.StartPercent = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "EndPercent"))
                    {
                        tmpModel.EndPercent = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropGemType1"))
                    {
                        // Column names must match exactly, case included, since String.Equals
                        // compares ordinally; "dropgemtype1" would be ignored.
                        tmpModel.DropGemType1 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropGemType2"))
                    {
                        tmpModel.DropGemType2 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropGemType3"))
                    {
                        tmpModel.DropGemType3 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DropGemType4"))
                    {
                        tmpModel.DropGemType4 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                // Rows go into a list rather than a dictionary, so rows with equal ranges are all
                // kept, in the order the file gives them.
                tmpModelList.Add(tmpModel);
            }
            return tmpModelList;
        }
    }
}
