/*
 * Reads the fail-count difficulty table from Resources under CSVTable/ into a list kept in file
 * order. Each row is built by matching header names, so column order is free; unknown columns are
 * ignored and a missing one leaves its field at 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelmeRixModel
{
    //连续失败次数关卡难度模型
    public class DALTALINCurFailTimesLevelDifficultyDynamicChangeModel
    {
        //最少失败次数
        public int MinFailTimes;
        //最多失败次数
        public int MaxFailTimes;
        //距上次发射必出时间
        public float BrickLaunchWaitForSecondsForLast;
        //距上次砸碎必出时间
        public float BrickLaunchWaitForSecondsForLastBrickCrash;
        //难度系数
        public float DegreeOfDifficulty;
        public static List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> GetCurFailTimesLevelDifficultyDynamicChangeConfig(string fileName)
        {
            List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel> tmpModelList = new List<DALTALINCurFailTimesLevelDifficultyDynamicChangeModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable csvTable = loader.LoadCSV("CSVTable/" + fileName);
            foreach (CSVRecord rec in csvTable.Records)
            {
                DALTALINCurFailTimesLevelDifficultyDynamicChangeModel tmpModel = new DALTALINCurFailTimesLevelDifficultyDynamicChangeModel();
                foreach (String h in csvTable.Headers)
                {
                    if (String.Equals(h, "MinFailTimes"))
                    {
                        // Convert.ToInt32 returns 0 for a null field from a short row and throws
                        // on blank or non-numeric text.
                        tmpModel.MinFailTimes = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "MaxFailTimes"))
                    {
                        tmpModel.MaxFailTimes = Convert.ToInt32(rec.GetField(h));
                    }
                    else if (String.Equals(h, "BrickLaunchWaitForSecondsForLast"))
                    {
                        // The wait times and the difficulty factor are floats parsed with the
                        // invariant culture, so "0.5" is one half everywhere; a null field throws.
                        tmpModel.BrickLaunchWaitForSecondsForLast = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "BrickLaunchWaitForSecondsForLastBrickCrash"))
                    {
                        tmpModel.BrickLaunchWaitForSecondsForLastBrickCrash = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                    else if (String.Equals(h, "DegreeOfDifficulty"))
                    {
                        tmpModel.DegreeOfDifficulty = float.Parse(rec.GetField(h), CultureInfo.InvariantCulture);
                    }
                }
                // Rows are appended as read, so the list keeps file order and keeps overlapping
                // fail-count ranges side by side.
                tmpModelList.Add(tmpModel);
            }
            return tmpModelList;
        }
    }
}
