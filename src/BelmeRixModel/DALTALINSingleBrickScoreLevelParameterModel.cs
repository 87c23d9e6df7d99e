/*
 * Reads the per-level score parameter table from Resources under CSVTable/ into a dictionary keyed
 * by Level. Each row fills Level and nine floats, two for each of four stages plus one level
 * parameter, by matching header names. Columns may therefore come in any order, and a missing one
 * stays 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRixModel
{
    //各阶段分值公式参数模型
    public class DALTALINSingleBrickScoreLevelParameterModel
    {
        //关卡
        public int Level;
        //阶段1参数1
        public float S1_P1;
        //阶段1参数2
        public float S1_P2;
        //阶段2参数1
        public float S2_P1;
        //阶段2参数2
        public float S2_P2;
        //阶段3参数1
        public float S3_P1;
        //阶段3参数2
        public float S3_P2;
        //阶段4参数1
        public float S4_P1;
        //阶段4参数2
        public float S4_P2;
        //关卡参数
        public float LevelParameter;
        public static Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> GetSingleBrickScoreLevelParameterConfig(string fileName)
        {
            Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel> tmpModelList = new Dictionary<int, DALTALINSingleBrickScoreLevelParameterModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINSingleBrickScoreLevelParameterModel tmpModel = new DALTALINSingleBrickScoreLevelParameterModel();
                // Each header is tested against every known name in turn; an exact, case-sensitive
                // match assigns the field, and an unmatched header such as "Note" is skipped.
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "Level"))
                    {
                        // Convert.ToInt32 gives 0 for a null field and throws on text like "3.0"
                        // that is not a whole number.
                        tmpModel.Level = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "S1_P1"))
                    {
                        // The stage parameters use the invariant culture, so a cell of "1.25"
                        // reads as 1.25 even where the locale writes a decimal comma; an empty
                        // cell throws.
                        tmpModel.S1_P1 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S1_P2"))
                    {
                        tmpModel.S1_P2 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S2_P1"))
                    {
                        tmpModel.S2_P1 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S2_P2"))
                    {
                        tmpModel.S2_P2 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S3_P1"))
                    {
                        tmpModel.S3_P1 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S3_P2"))
                    {
                        tmpModel.S3_P2 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S4_P1"))
                    {
                        tmpModel.S4_P1 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "S4_P2"))
                    {
                        tmpModel.S4_P2 = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "LevelParameter"))
                    {
                        tmpModel.LevelParameter = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                // Add throws on a repeated Level; with no Level column every row keys to 0, so the
                // second row throws.
                tmpModelList.Add(tmpModel.Level, tmpModel);
            }
            return tmpModelList;
        }
    }
}
